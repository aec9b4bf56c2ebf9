/*
 * The main window's business contract, implemented by MainWindowFacade. It covers the screen
 * refresh from IScreenFacade, opening help documents and web pages, recent-file and save-path
 * handling, parameter filling, and the stored language and license-acceptance settings.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using System.Collections.Generic;
    using System.IO;

    using global::GalraVia.Models.Wpf;
    using global::GalraVia.Models.Wpf.DataModels;
    using global::GalraVia.Models.Wpf.NewParameterFile;
    using global::GalraVia.Shared.Enums;

    public interface IMainWindowFacade : IScreenFacade<MainScreenModel>
    {
        /// <summary>
        /// Open the operating instructions web-site.
        /// </summary>
        void OpenOperatingInstructions();

        /// <summary>
        /// In MainWindowFacade, false means the configured manual path is unset or the file does
        /// not exist.
        /// </summary>
        bool OpenAppManual();

        bool OpenQuickStart();

        DirectoryInfo GetSavePath();

        /// <summary>
        /// In MainWindowFacade, recentParameters is changed in place to the saved most-recent-first
        /// list of at most six entries.
        /// </summary>
        void UpdateRecentParameterFiles(List<RecentParameterFile> recentParameters, ParameterFile openParameterFile);

        void RemoveFileFromRecentParameterFiles(List<RecentParameterFile> recentParameters, string notExistingParameterFilePath);

        void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameter, string deviceCode, Firmware firmware, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad, bool isFilledFromFile);

        string GetDeviceCode(ModuleType? moduleType);

        void SaveLanguage(Language language);

        string LoadCultureInfo();

        void OpenPtsServer();

        bool GetIsLicenseAgreementAccept();

        void SetIsLicenseAgreementAccept(bool isLicenseAgreementAccept);

        void OpenLicense();
    }
}
