/*
 * Uses WebClient against the configured web service for app version and IO-Link firmware
 * information and firmware downloads, and writes version information as XML files under the update
 * directory. Each call builds its own WebClient from Settings.WebserviceURL, so a changed URL
 * takes effect on the next call.
 */
using GalraVia.Business.DataExchange;
using GalraVia.Models;
using GalraVia.Shared.Settings;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using LanriRen.QUALARO.Data;
using NLog;

namespace GalraVia.Business.Updates
{
    /// <summary>
    /// Defines the <see cref="UpdatesService" />
    /// </summary>
    public class UpdatesService : AbstractBusinessService
    {
        /// <summary>
        /// Never assigned in this class; while it stays null, UpdatePath falls back to the
        /// settings' CommonAppPath.
        /// </summary>
        public DirectoryInfo _updatePath;

        public DirectoryInfo UpdatePath
        {
            get
            {
                // The fallback DirectoryInfo is created anew on each access and is not stored in
                // _updatePath.
                if (_updatePath == null)
                {
                    return new DirectoryInfo(this._serviceContext.Settings.CommonAppPath);
                }
                return _updatePath;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdatesService"/> class
        /// </summary>
        /// <param name="repositoryFactory">The repositoryFactory<see cref="IRepositoryFactory"/></param>
        /// <param name="serviceContext">The serviceContext<see cref="IApplicationServiceContext"/></param>
        public UpdatesService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        /// <summary>
        /// The GetLatestVersion
        /// </summary>
        /// <returns>The <see cref="List{VersionInfo}"/></returns>
        public List<VersionInfo> GetLatestVersion()
        {
            WebClient webClient = new WebClient(this._serviceContext.Settings.WebserviceURL);
            Version appVersion = new Version(0, 0, 0, 1);
            var latestVersion = webClient.GetVersionInfo(Guid.Empty, appVersion, TimeSpan.FromMinutes(1));

            // Returns null when the service gives no answer, unlike GetIOLinkVersions, which
            // substitutes an empty list.
            return latestVersion?.VersionInfos;
        }

        /// <summary>
        /// The GetIOLinkVersions
        /// </summary>
        /// <returns>The <see cref="List{IOLinkFirmwareVersion}"/></returns>
        public List<IOLinkFirmwareVersion> GetIOLinkVersions()
        {
            WebClient webClient = new WebClient(this._serviceContext.Settings.WebserviceURL);
            List<IOLinkFirmwareVersion> latestVersions = webClient.GetIOLinkVersions(TimeSpan.FromMinutes(1));
            // A null reply becomes an empty list, so callers can enumerate without a null check.
            if (latestVersions == null)
            {
                return new List<IOLinkFirmwareVersion>();
            }

            return latestVersions;
        }

        public void WriteVersionInfo(VersionInfo versionInfo)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(VersionInfo));
            // Builds the path by concatenation, so VersionString "2.1.0" gives
            // "<UpdatePath>\Version 2.1.0.xml". An existing file of that name is overwritten, and
            // the directory must already exist because nothing here creates it.
            TextWriter textWriter = new StreamWriter(this.UpdatePath.FullName + "\\Version " + versionInfo.VersionString + ".xml");
            serializer.Serialize(textWriter, versionInfo);
            textWriter.Close();
        }

        /// <summary>
        /// The DownloadFirmwareFile
        /// </summary>
        /// <param name="selectedFirmware">The selectedFirmware<see cref="IOLinkFirmwareVersion"/></param>
        /// <returns>The <see cref="byte[]"/></returns>
        public byte[] DownloadFirmwareFile(IOLinkFirmwareVersion selectedFirmware)
        {
            WebClient webClient = new WebClient(this._serviceContext.Settings.WebserviceURL);
            return webClient.DownloadFirmwareFile(TimeSpan.FromMinutes(1), selectedFirmware);
        }
    }
}
