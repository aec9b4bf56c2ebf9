/*
 * Declares the operations for creating, loading and tracking parameter files: building and
 * refreshing the screen model, filling its firmware choices for a module, reading parameter or
 * linearization files by path, creating a new file for a device code and firmware, and keeping the
 * list of recently opened files.
 */
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using System;
using System.Collections.Generic;
using System.IO;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface INewParameterFileFacade
    {
        NewParameterFileModel GetInitialModel();

        NewParameterFileModel Refresh(NewParameterFileModel mainWindowPageModel);

        void SetCompatibleFirmwares(NewParameterFileModel newParameterFileModel, Module module);

        /// <summary>
        /// Takes the recent-file list alongside the path, unlike LoadLinearizationFile and
        /// ReadParameterFileContents, which take only a path.
        /// </summary>
        ParameterFile LoadParameterFile(string parameterFilePath, IList<RecentParameterFile> recentParameters);

        ParameterFile LoadLinearizationFile(string parameterFilePath);

        ParameterFile CreateNewParameterFile(string deviceCode, Firmware firmware, FileInfo filePath, StateMachine stateMachine);

        /// <summary>
        /// The nullable return lets implementations report that no module type matches the given
        /// code.
        /// </summary>
        Nullable<GalraVia.Shared.Enums.ModuleType> GetModuleTypeByDeviceCode(String deviceCode);

        void DeleteAllRecentParameterFiles();

        ParameterFile ReadParameterFileContents(string filename);

        IList<RecentParameterFile> LoadRecentParameterFiles();

        void AddRecentParameterFile(ParameterFile parameterFile, FileInfo parameterFileInfo, List<RecentParameterFile> recentParameterFiles);
    }
}
