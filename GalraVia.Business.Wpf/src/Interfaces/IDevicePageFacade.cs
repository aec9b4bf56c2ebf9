/*
 * Operations for the device page: the folders for parameter and linearization files, saving either
 * kind of file, and reading or pruning the recent-file list. Refresh and initialisation come from
 * IScreenFacade.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using System.Collections.Generic;
    using System.IO;

    using global::GalraVia.Models.Wpf;
    using global::GalraVia.Models.Wpf.DataModels;
    using global::GalraVia.Shared.Enums;

    public interface IDevicePageFacade : IScreenFacade<DevicePageModel>
    {
        /// <summary>
        /// Get the path to write parameter-files.
        /// </summary>
        /// <returns>The path to write parameter-files.</returns>
        DirectoryInfo GetSavePath();

        DirectoryInfo GetLinearizationSavePath();

        void SaveParameterFile(ParameterFile parameterFile, bool isOnline, ProgramMode programMode, long customerAreaId);
        void SaveLinearizationFile(ParameterFile parameterFile, bool isOnline);

        IList<RecentParameterFile> GetRecentParameterFiles();

        void RemoveRecentParameterFiles(string fileName);
    }
}
