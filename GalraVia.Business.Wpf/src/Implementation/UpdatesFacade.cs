/*
 * Drives the updates screen. FillModel puts the model into the searching state with the current
 * application version. RefreshModel then asks UpdatesService for versions, lists those newer than
 * the current one and records the highest. IO-Link firmware listing and download are passed
 * straight to the service.
 */
namespace GalraVia.Business.Wpf.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using AutoMapper;

    using NLog;

    using LanriRen.QUALARO.Data;

    using global::GalraVia.Business.Updates;
    using global::GalraVia.Business.Wpf.Interfaces;
    using global::GalraVia.Models;
    using global::GalraVia.Models.Wpf.Updates;
    using global::GalraVia.Shared.Settings;

    public class UpdatesFacade : AbstractBusinessFacade, IUpdatesFacade
    {
        private UpdatesService _updateService;

        public UpdatesFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, UpdatesService updateService)
                        : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            this._updateService = updateService;
        }

        public void FillModel(UpdatesModel model)
        {
            model.IsSearching = true;
            // A missing configured version is treated as 1.0.0, so any returned version above
            // 1.0.0 counts as newer.
            model.CurrentVersion = this._serviceContext.Settings.Version == null ? new Version("1.0.0") : this._serviceContext.Settings.Version;
        }

        /// <summary>
        /// The search ends whether or not the lookup throws. If it throws, versions stays null and
        /// IsNotAvailable is set instead.
        /// </summary>
        public void RefreshModel(UpdatesModel model)
        {
            List<VersionInfo> versions = null;
            try
            {
                versions = this._updateService.GetLatestVersion();
            }
            catch (Exception ex)
            {
                var logger = LogManager.GetCurrentClassLogger();
                // The failure is logged at Debug level, and the screen learns of it only through
                // IsNotAvailable.
                logger.Log(LogLevel.Debug, ex, "An error occured during getting the newest version for the Update-Info.");
            }
            model.IsSearching = false;

            if (versions == null)
            {
                model.IsNotAvailable = true;
                return;
            }

            // Appends to Versions without clearing it first. Only versions strictly above
            // CurrentVersion are added; with 2.1 current, 2.1 is skipped and 2.2 is added.
            foreach (var versionInfoItem in versions.Where(x => x.Version > model.CurrentVersion))
            {
                model.Versions.Add(versionInfoItem);
            }

            // LatestVersion is the highest version in the whole result, even if it is not above
            // CurrentVersion. An empty list gives null.
            model.LatestVersion = versions.OrderByDescending(x => x.Version).FirstOrDefault()?.Version;
        }

        public List<IOLinkFirmwareVersion> GetIOLinkVersions()
        {
            return this._updateService.GetIOLinkVersions();
        }

        public byte[] DownloadFirmwareFile(IOLinkFirmwareVersion selectedFirmware)
        {
            return this._updateService.DownloadFirmwareFile(selectedFirmware);
        }

        public void Update(UpdatesModel model)
        {
        }
    }
}
