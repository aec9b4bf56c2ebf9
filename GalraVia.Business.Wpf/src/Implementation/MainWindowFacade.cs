/*
 * Backs the main screen. Refresh rebuilds a MainScreenModel from the stored recent-file list, a
 * fixed set of five cultures, the open parameter file and the connected device's database record.
 * The shell-opening methods start documents or web pages and log failures instead of throwing.
 * Recent-file methods edit the caller's list in place and then write the whole list through
 * ParameterFilesService, so the screen list and the stored list match. Settings methods load a
 * fresh SettingsService copy on each call, and parameter filling is handed unchanged to
 * ParameterFacade.
 */
namespace GalraVia.Business.Wpf.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using AutoMapper;

    using LanriRen.QUALARO.Data;
    using LanriRen.QUALARO.Shared.Translation;

    using global::GalraVia.Business.Services;
    using global::GalraVia.Business.Wpf.Interfaces;
    using global::GalraVia.Entities;
    using global::GalraVia.Entities.FileSystem;
    using global::GalraVia.Models.Wpf;
    using global::GalraVia.Models.Wpf.DataModels;
    using global::GalraVia.Models.Wpf.NewParameterFile;
    using global::GalraVia.Models.Wpf.Parameters;
    using global::GalraVia.Models.Wpf.Settings;
    using global::GalraVia.Shared.Enums;
    using global::GalraVia.Shared.Tools;

    public class MainWindowFacade : AbstractBusinessFacade, IMainWindowFacade
    {
        private readonly SettingsService _settingService;
        private readonly ParameterFilesService _parameterFilesService;
        private readonly ElectronicTypeService _electronicTypeService;
        private readonly ParameterFacade _parameterFacade;

        public MainWindowFacade(
            IUnitOfWorkFactory uowFactory,
            IApplicationServiceContext context,
            IMapper mappingEngine,
            SettingsService settingsService,
            ParameterFilesService parameterFilesService,
            ParameterFacade parameterFacade,
            ElectronicTypeService electronicTypeService)
            : base(uowFactory, context, mappingEngine)
        {
            this._settingService = settingsService;
            this._parameterFilesService = parameterFilesService;
            this._parameterFacade = parameterFacade;
            this._electronicTypeService = electronicTypeService;
        }

        /// <summary>
        /// The first load is the same as a refresh, so both run the full rebuild below.
        /// </summary>
        public MainScreenModel InitModel(MainScreenModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            return this.Refresh(model, parameterFile, programMode, stateMachine);
        }

        /// <summary>
        /// Mutates and returns the same model instance. RecentParameterFiles is cleared and
        /// reloaded on each call. Languages only gets cultures it lacks, so repeated refreshes do
        /// not duplicate entries.
        /// </summary>
        public MainScreenModel Refresh(MainScreenModel mainScreenModel, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            // Reset the selected file
            mainScreenModel.SelectedParameterFile = null;

            // Load the recently saved parameter files
            mainScreenModel.RecentParameterFiles.Clear();
            // Each stored data model is mapped to the screen type in the order the service yields
            // them.
            foreach (var recentParameter in this._parameterFilesService.LoadRecentParameterFiles())
            {
                mainScreenModel.RecentParameterFiles.Add(Mapper.Map<RecentParameterFileDataModel, RecentParameterFile>(recentParameter));
            }

            // The fixed set of offered UI cultures. Each display name is the translation engine's
            // result for the culture name, such as "de-DE".
            var cultures = new List<CultureInfo>
                               {
                                   { new CultureInfo("de-DE") },
                                   { new CultureInfo("en-GB") },
                                   { new CultureInfo("fr-Fr") },
                                   { new CultureInfo("es-ES") },
                                   { new CultureInfo("it-IT") }
                               };

            foreach (var item in cultures)
            {
                // Matching is by culture name, so every refresh after the first keeps the existing
                // Language objects and adds nothing.
                if (!mainScreenModel.Languages.Any(x => x.Culture.Name == item.Name))
                {
                    mainScreenModel.Languages.Add(
                        new Language
                            {
                                Name = Translation.Engine.TranslateString(item.Name),
                                Culture = item
                            });
                }
            }

            // This only clears the id. A connected file leaves whatever id the model already
            // holds.
            if (!parameterFile.IsConnected)
            {
                mainScreenModel.ConnectedDeviceId = null;
            }

            mainScreenModel.IsIOLinkDevice = parameterFile.IsIOLinkDevice;

            // Device details come from the database record for ConnectedDeviceId, read under
            // ReadCommitted. A missing record clears the shown name, picture and firmware in both
            // branches.
            if (mainScreenModel.IsDeviceConnected)
            {
                using (var unitOfWork = this._unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
                {
                    var device = this._electronicTypeService.LoadElectronicType(unitOfWork, mainScreenModel.ConnectedDeviceId);

                    // For non-IO-Link devices the name is chosen in priority order: the M1
                    // parameter value if set, else the corrected module-type text for the five
                    // listed module types, else the record's Code.
                    if (!parameterFile.IsIOLinkDevice)
                    {
                        if (device != null)
                        {
                            var deviceNameParameter = parameterFile.Parameters.Where(x => x.Name == "M1").FirstOrDefault();

                            if (deviceNameParameter != null && deviceNameParameter.Value != null)
                            {
                                mainScreenModel.ConnectedDeviceName = deviceNameParameter.Value.ToString();
                            }
                            else if (device.ModuleType == ModuleType.MV30_IS ||
                                device.ModuleType == ModuleType.MV30_IS_PressureDependendSwitching ||
                                device.ModuleType == ModuleType.MV30_IS_ProportionalValve ||
                                device.ModuleType == ModuleType.MV30_IS_ValveWithPosition ||
                                device.ModuleType == ModuleType.MV30_IS_ProportionalValveWithPosition)
                            {
                                mainScreenModel.ConnectedDeviceName = device.ModuleType.ToCorrectedString();
                            }
                            else
                            {
                                mainScreenModel.ConnectedDeviceName = device.Code;
                            }

                            // Here the picture and firmware always come from the database record.
                            // In the IO-Link branch the firmware can come from a parameter
                            // instead.
                            mainScreenModel.ConnectedDevicePicture = device.ProductPicture.Bytes;
                            mainScreenModel.ConnectedDeviceFirmware = device.Version;
                        }
                        else
                        {
                            mainScreenModel.ConnectedDeviceName = null;
                            mainScreenModel.ConnectedDevicePicture = null;
                            mainScreenModel.ConnectedDeviceFirmware = null;
                        }
                    }
                    else
                    {
                        //Lesen der IO-Link variablen
                        if(device != null)
                        {
                            // For IO-Link devices the name comes from parameter 18 and the
                            // firmware text from parameter 23. The name falls back to the record's
                            // Code when the parameter or its value is null.
                            ParameterModel deviceNameParameter = parameterFile.Parameters.Where(x => x.Name == "18").FirstOrDefault();
                            ParameterModel deviceVersionParameter =   parameterFile.Parameters.Where(x => x.Name == "23").FirstOrDefault();

                            if (deviceNameParameter != null && deviceNameParameter.Value != null)
                            {
                                mainScreenModel.ConnectedDeviceName = deviceNameParameter.Value.ToString();
                            }
                            else
                            {
                                mainScreenModel.ConnectedDeviceName = device.Code;
                            }

                            // When the firmware text is missing or blank, the record's Version is
                            // shown and parameterFile.Firmware is left untouched. Otherwise
                            // Refresh also changes the parameter file passed in.
                            if (deviceVersionParameter != null && deviceVersionParameter.Value != null && !string.IsNullOrWhiteSpace(deviceVersionParameter.Value.ToString()))
                            {
                                 mainScreenModel.ConnectedDeviceFirmware = deviceVersionParameter.Value.ToString();

                                // Only the part before "-b" is parsed. For example, "1.2.3-b45"
                                // becomes Version 1.2.3 for parameterFile.Firmware, while the full
                                // string is still shown. Text that holds no version leaves the
                                // firmware as it is.
                                if (deviceVersionParameter.Value.ToString().Contains("-b"))
                                {
                                    // IndexOf finds the first "-b". For example, "V2.0-b3" gives
                                    // "V2.0", which ToFirmware turns into 2.0.
                                    string version = deviceVersionParameter.Value.ToString().Substring(0, deviceVersionParameter.Value.ToString().IndexOf("-b"));
                                    parameterFile.Firmware = ToFirmware(version) ?? parameterFile.Firmware;
                                }
                                else
                                {
                                    parameterFile.Firmware = ToFirmware(deviceVersionParameter.Value.ToString()) ?? parameterFile.Firmware;
                                }
                            }
                            else
                            {
                                mainScreenModel.ConnectedDeviceFirmware = device.Version;
                            }

                            // FirmwareStatus comes from the state machine only for a known IO-Link
                            // device. An unknown IO-Link device gets NotAvailable, and the other
                            // paths leave the status unchanged.
                            mainScreenModel.FirmwareStatus = stateMachine.FirmwareUpdateStatus;
                            mainScreenModel.ConnectedDevicePicture = device.ProductPicture.Bytes;
                        }
                        else
                        {
                            mainScreenModel.FirmwareStatus = FirmwareStatus.NotAvailable;
                            mainScreenModel.ConnectedDeviceName = null;
                            mainScreenModel.ConnectedDevicePicture = null;
                            mainScreenModel.ConnectedDeviceFirmware = null;
                        }
                    }
                }
            }
            else
            {
                mainScreenModel.ConnectedDeviceName = null;
                mainScreenModel.ConnectedDevicePicture = null;
                mainScreenModel.ConnectedDeviceFirmware = null;
            }

            // The start-page parameter list is replaced on every refresh, whether or not a device
            // is connected.
            mainScreenModel.Parameters = stateMachine.GetParametersForStartPage();

            return mainScreenModel;
        }

        public void OpenOperatingInstructions()
        {
            try
            {
                // With UseShellExecute the shell picks the handler for the configured address.
                // Failures are logged and not rethrown.
                Process.Start(new ProcessStartInfo(this._serviceContext.Settings.OperatingInstructionsAddress) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this._log.Error(ex, "An error occured while starting the webpage @ " + this._serviceContext.Settings.OperatingInstructionsAddress);
            }
        }

        public void OpenLicense()
        {
            try
            {
                // Opens License.pdf from a GalraVia\License folder under the machine-wide
                // application-data folder, using the default viewer.
                Process.Start(new ProcessStartInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GalraVia\License\License.pdf")) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this._log.Error(ex, "An error occured while open License");
            }
        }

        /// <summary>
        /// Returns false only when AppManualPath is null or names no existing file. That case is
        /// logged and nothing is started.
        /// </summary>
        public bool OpenAppManual()
        {
            bool returnValue = true;
            try
            {
                if (this._serviceContext.Settings.AppManualPath != null && File.Exists(this._serviceContext.Settings.AppManualPath))
                {
                    Process.Start(new ProcessStartInfo(this._serviceContext.Settings.AppManualPath) { UseShellExecute = true });
                }
                else
                {
                    this._log.Error(new Exception(), "An error occured, the path for the manual was not set or did not exist @ " + this._serviceContext.Settings.AppManualPath);
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                this._log.Error(ex, "An error occured while starting the pdf-viewer for the pdf @ " + this._serviceContext.Settings.AppManualPath);
            }

            return returnValue;
        }

        /// <summary>
        /// Same contract as OpenAppManual, applied to QuickStartPath.
        /// </summary>
        public bool OpenQuickStart()
        {
            bool returnValue = true;
            try
            {
                if (this._serviceContext.Settings.QuickStartPath != null && File.Exists(this._serviceContext.Settings.QuickStartPath))
                {
                    Process.Start(new ProcessStartInfo(this._serviceContext.Settings.QuickStartPath) { UseShellExecute = true });
                }
                else
                {
                    this._log.Error(new Exception(), "An error occured, the path for the quick start guide was not set or did not exist @ " + this._serviceContext.Settings.QuickStartPath);
                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                this._log.Error(ex, "An error occured while starting the pdf-viewer for the pdf @ " + this._serviceContext.Settings.QuickStartPath);
            }

            return returnValue;
        }

        public void SaveRecentParameterFiles(MainScreenModel model)
        {
            // Stores the model's list exactly as it stands, with no reordering or trimming. The
            // six-entry cap is applied only in UpdateRecentParameterFiles.
            this._parameterFilesService.SaveRecentParameterFiles((List<RecentParameterFileDataModel>)Mapper.Map(model.RecentParameterFiles, typeof(List<RecentParameterFile>), typeof(List<RecentParameterFileDataModel>)));
        }

        public DirectoryInfo GetSavePath()
        {
            var returnVal = new DirectoryInfo(this._settingService.Load().SavePath);
            // DirectoryInfo.Create does nothing when the folder already exists, so repeated calls
            // are no-ops.
            returnVal.Create();
            return returnVal;
        }

        /// <summary>
        /// Keeps a most-recent-first list capped at six entries and saves it. With six entries
        /// where one has the opened file's path, that entry is removed and the file goes to index
        /// 0, so the count stays 6. With six entries and a new path, the count reaches 7 and the
        /// last (oldest) entry is dropped.
        /// </summary>
        public void UpdateRecentParameterFiles(List<RecentParameterFile> recentParameters, ParameterFile openParameterFile)
        {
            int maxRecentParameter = 6;

            // Remove file with same path
            recentParameters.RemoveAll(x => x.FileLocation == openParameterFile.Filename?.FullName);

            // Add opened file at beginning
            recentParameters.Insert(0, 
                new RecentParameterFile()
                {
                    Filename = openParameterFile.Filename.Name,
                    Moduletype = openParameterFile.Module.ModuleName,
                    FW = openParameterFile.Firmware.Version.ToString(),
                    FileLocation = openParameterFile.Filename.FullName
                });

            if (recentParameters.Count > maxRecentParameter)
            {
                // Copy first, then clear and refill, so the caller keeps the same List instance
                // rather than getting a new one.
                var temp = recentParameters.Take(maxRecentParameter).ToList();

                recentParameters.Clear();

                foreach (var item in temp)
                {
                    recentParameters.Add(item);
                }
            }

            var entites = Mapper.Map<List<RecentParameterFile>, List<RecentParameterFileDataModel>>(new List<RecentParameterFile>(recentParameters));

            this._parameterFilesService.SaveRecentParameterFiles(entites);
        }

        public void RemoveFileFromRecentParameterFiles(List<RecentParameterFile> recentParameters, string notExistingParameterFilePath)
        {
            // Path matching is an exact, case-sensitive string comparison. An unmatched path still
            // rewrites the stored list.
            recentParameters.RemoveAll(x => x.FileLocation == notExistingParameterFilePath);

            var entites = Mapper.Map<List<RecentParameterFile>, List<RecentParameterFileDataModel>>(new List<RecentParameterFile>(recentParameters));

            this._parameterFilesService.SaveRecentParameterFiles(entites);
        }

        public void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameter, string deviceCode, Firmware firmware, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad, bool isFilledFromFile)
        {
            this._parameterFacade.FillParametersByDB(parameterFile, parameter, deviceCode, firmware, stateMachine, dataToLoad, isFilledFromFile);
        }

        public string GetDeviceCode(ModuleType? moduleType)
        {
            using (var unitOfWork = this._unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // A null moduleType is passed to the service as is. The unit of work is disposed
                // once the lookup returns.
                return this._electronicTypeService.GetDeviceCodeByModuleType(unitOfWork, moduleType);
            }
        }

        public void SaveLanguage(Language language)
        {
            SettingsSaveModel model = this._settingService.Load();

            // Culture names are compared as text, so choosing the language already stored skips
            // the save.
            if (model.CultureInfo != language.Culture.ToString())
            {
                model.CultureInfo = language.Culture.ToString();

                this._settingService.Save(model);
            }
        }

        public string LoadCultureInfo()
        {
            return this._settingService.Load().CultureInfo;
        }

        public bool GetIsLicenseAgreementAccept()
        {
            return this._settingService.Load().IsLicenseAgreementAccept;
        }

        public void SetIsLicenseAgreementAccept(bool isLicenseAgreementAccept)
        {
            // Loads, modifies and saves the whole settings object, so other settings keep their
            // stored values. Unlike SaveLanguage, this saves even when the value is unchanged.
            SettingsSaveModel model = this._settingService.Load();
            model.IsLicenseAgreementAccept = isLicenseAgreementAccept;
            this._settingService.Save(model);
        }

        /// <summary>
        /// A leading letter is dropped and a single number is read as its major version, so "V1.2"
        /// gives 1.2 and "3" gives 3.0; null when the text holds no version.
        /// </summary>
        private static Firmware ToFirmware(string text)
        {
            Version version;
            // Only leading letters are dropped and inner ones stay, so "v1.2a" becomes "1.2a".
            // TryParse rejects that, and the result is null.
            text = new string(text.Trim().SkipWhile(char.IsLetter).ToArray());
            // Version.TryParse rejects a single component, hence the appended ".0". Texts with
            // more than four components, such as "1.2.3.4.5", still fail and give null.
            return Version.TryParse(text.Contains('.') ? text : text + ".0", out version) ? new Firmware { Version = version } : null;
        }

        public void OpenPtsServer()
        {
            try
            {
                // Opens a fixed web page through the shell. Errors are only logged.
                Process.Start(new ProcessStartInfo("https://www.vendor.example/pts") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                this._log.Error(ex, "An error occured while starting the webpage @ https://www.vendor.example/pts");
            }
        }
    }
}
