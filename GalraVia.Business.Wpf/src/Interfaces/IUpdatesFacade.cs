/*
 * FillModel has to run before RefreshModel, because RefreshModel compares the versions it finds
 * against the CurrentVersion that FillModel sets.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using System.Collections.Generic;

    using global::GalraVia.Models;
    using global::GalraVia.Models.Wpf.Updates;

    /// <summary>
    /// Provides access to the update process.
    /// </summary>
    public interface IUpdatesFacade
    {
        void FillModel(UpdatesModel model);

        void RefreshModel(UpdatesModel model);

        List<IOLinkFirmwareVersion> GetIOLinkVersions();

        /// <summary>
        /// Returns the chosen firmware file's content as a byte array.
        /// </summary>
        byte[] DownloadFirmwareFile(IOLinkFirmwareVersion selectedFirmware);
    }
}
