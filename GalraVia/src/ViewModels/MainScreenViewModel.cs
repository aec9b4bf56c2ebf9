/*
 * Drives the start screen. The constructor binds each screen command to a handler, and Initialize
 * loads the model from the state machine and subscribes to its device events. Most handlers open
 * an overlay through Request or pass the work to an injected facade. ConfirmationYesNoOverlay
 * requests pass their callbacks in the same order as the button labels that follow them. Opening a
 * parameter file runs as a chain: read the file, supply a missing firmware, compare it with the
 * connected device, let the user pick which contents to load, then load it into the state machine
 * and show the device page. Firmware updates first offer to save the current file, then check
 * compatibility before the IO-Link communication facade starts the update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ninject;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Entities;
using GalraVia.Models;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Enums;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Models.Wpf.Updates;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.ChooseConnectedDevices;
using GalraVia.Wpf.ViewModels.FirmwareSelect;
using GalraVia.Wpf.ViewModels.NewParameterFile;
using GalraVia.Wpf.ViewModels.Settings;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using GalraVia.Wpf.ViewModels.Updates;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Commands;

namespace GalraVia.Wpf.ViewModels
{
    /// <summary>
    /// Derives from the generic screen view model for MainScreenModel and overrides its Initialize,
    /// Refresh, Dispose and OnModelPropertyChanged hooks.
    /// </summary>
    public class MainScreenViewModel : ScreenViewModel<MainScreenModel>
    {
        #region ViewModels
        #region Private ViewModels   

        /// <summary>
        /// Backing field for IsLicenseAgreementAccept. OnLicenseAgreement reads it directly right
        /// after the property setter has written it.
        /// </summary>
        private bool _isLicenseAgreementAccept;
        /// <summary>
        /// Backing field for the title indicator. In this class it is only set to true, by
        /// Initialize, when the update check finds that the running version is not the latest.
        /// </summary>
        private bool _isNewVersionAvailable;
        /// <summary>
        /// Holds a single Language despite the plural name. It is written only through the
        /// SelectedLanguages setter, so the culture switch and the saving always happen together.
        /// </summary>
        private Language _selectedLanguages;

        #endregion

        #region Public ViewModels

        /// <summary>
        /// Raises change notification on every set, even when the value is unchanged. Initialize
        /// loads it from the facade, and OnLicenseAgreement sets it from the user's answer.
        /// </summary>
        public bool IsLicenseAgreementAccept
        {
            get => _isLicenseAgreementAccept;
            set
            {
                _isLicenseAgreementAccept = value;
                OnPropertyChanged(() => IsLicenseAgreementAccept);
            }
        }

        /// <summary>
        /// Gets or sets the flag whether a new version is available and should be indicated in the title or not.
        /// </summary>
        public bool IsNewVersionAvailable
        {
            get => _isNewVersionAvailable;
            set
            {
                _isNewVersionAvailable = value;
                OnPropertyChanged(() => IsNewVersionAvailable);
            }
        }

        /// <summary>
        /// Gets or sets the selected language, sets the translation culture and saves the choice.
        /// </summary>
        public Language SelectedLanguages
        {
            get => _selectedLanguages;
            set
            {
                _selectedLanguages = value;
                // The translation culture is switched before the choice is saved, so every
                // TranslateString call after this uses the new language. A null value throws here
                // when Culture is read.
                Translation.Engine.SetCulture(_selectedLanguages.Culture);
                MainWindowFacade.SaveLanguage(_selectedLanguages);
                OnPropertyChanged(() => SelectedLanguages);
            }
        }
        #endregion
        #endregion

        #region Model
        #region Injection

        /// <summary>
        /// Gets or sets the shared Main Window Facade implementation instance used in the viewModel.
        /// </summary>
        [Inject]
        private IMainWindowFacade MainWindowFacade { get; set; }
        
        /// <summary>
        /// Supplies the folder for saved parameter files, saves parameter files and removes entries
        /// from the recent-file list.
        /// </summary>
        [Inject]
        private IDevicePageFacade DevicePageFacade { get; set; }

        /// <summary>
        /// Resolves device-ID group names and checks whether two device IDs are compatible when a
        /// loaded IO-Link file is compared with the connected device.
        /// </summary>
        [Inject]
        private IDeviceIdFacade DeviceIdFacade { get; set; }

        /// <summary>
        /// Gets or sets the shared Communication Facade Switcher instant used for communication with the PXD.
        /// </summary>
        [Inject]
        private CommunicationFacadeSwitcher CommunicationFacadeSwitcher { get; set; }
        
        /// <summary>
        /// Gets or sets the shared Updates Facade instance used to perform the software update.
        /// </summary>
        [Inject]
        private UpdatesFacade UpdatesFacade { get; set; }

        /// <summary>
        /// Fills parameter values in FillParameterFileParameters, either online through the
        /// communication converters or from the database.
        /// </summary>
        [Inject]
        private IParameterFacade ParameterFacade { get; set; }

        /// <summary>
        /// In this class it is used only to clear the whole recent parameter file list.
        /// </summary>
        [Inject]
        private INewParameterFileFacade ParameterFileFacade { get; set; }

        /// <summary>
        /// Gets or sets the shared service context instance used in the viewModel.
        /// </summary>
        [Inject]
        public ServiceContextWPF ServiceContext { get; set; }
        #endregion

        /// <summary>
        /// Static, so one list is shared by every instance of this view model.
        /// </summary>
        public static List<IOLinkFirmwareVersion> IOLinkFirmwareVersions { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MainScreenViewModel"/> class.
        /// </summary>
        public MainScreenViewModel()
        {
            // Each command object comes from a resource lookup and is bound here to its handler.
            // Ninject fills the [Inject] properties after the constructor runs, so the handlers
            // may only run once the object is fully built.
            CommandHandler.Register(ConnectDeviceCommand, ConnectDevice);
            CommandHandler.Register(SettingsCommand, OpenSettings);
            CommandHandler.Register(UpdatesCommand, OpenUpdates);
            CommandHandler.Register(OperatingInstructionsCommand, OpenOperatingInstructions);
            CommandHandler.Register(AppManualCommand, OpenAppManual);
            CommandHandler.Register(QuickStartCommand, OpenQuickStart);
            CommandHandler.Register(OpenDevicePageCommand, OpenDevicePage);
            CommandHandler.Register(OpenParameterFileCommand, OpenParameterFile);
            CommandHandler.Register(ClearParameterFileListCommand, DeleteAllRecentParameterFiles);
            CommandHandler.Register(OpenNewParameterFileCommand, OpenNewParameterFile);
            CommandHandler.Register(CreateReportCommand, CreateReport);
            CommandHandler.Register(OpenOscilloscopeCommand, OpenOscilloscope);
            CommandHandler.Register(PtsServerCommand, OnPtsServer);
            CommandHandler.Register(SendFeedbackCommand, OnSendFeedback);
            CommandHandler.Register(UpdateToSelectedVersionCommand, OnSelectFirmwareVersion);
            CommandHandler.Register(UpdateToLatestVersionCommand, OnUpdateToNewestVersion);
            // OpenFile is the only command registered with a can-execute predicate: it is enabled
            // only while the model has a selected parameter file.
            CommandHandler.Register(OpenFileCommand, OnOpenFile, () => Model.SelectedParameterFile != null);
            // This command carries a string argument, which OnLicenseAgreement parses as a
            // boolean.
            CommandHandler.Register<string>(LicenseAgreementCommand, OnLicenseAgreement);
            CommandHandler.Register(OpenLicenseCommand, OpenLicense);
        }

        #region Commands

        /// <summary>
        /// Shows the license overlay with an empty callback plus translated header, title and text.
        /// Any exception from the request goes to Debugger.Break and is not rethrown, so callers
        /// never see it.
        /// </summary>
        private void OpenLicenseInfoDialog()
        {
            var translation = Translation.Engine;
            try
            {
                Request<LicenseAgreeOverlay>(new Action(() => { }), translation.TranslateString("LicenseAgreeRequiredHeader"), translation.TranslateString("LicenseAgreeRequiredTitle"), translation.TranslateString("LicenseAgreeRequiredText"));
            }
            catch (Exception)
            {
                Debugger.Break();
            }
        }

        /// <summary>
        /// The facade returns false when it cannot open the quick-start document. Only then is a
        /// one-button notice shown.
        /// </summary>
        private void OpenQuickStart()
        {
            var translation = Translation.Engine;
            var result = MainWindowFacade.OpenQuickStart();

            if (!result)
            {
                // Only the first callback and the first label are set; the other callbacks are
                // null and the other labels empty, which gives a notice with a single OK button.
                Request<ConfirmationYesNoOverlay>(
                    () => { }, null, null, translation.TranslateString("Ok"), string.Empty, string.Empty,
                    translation.TranslateString("QuickStartNotFoundTitle"),
                    translation.TranslateString("QuickStartNotFound"), false,
                    isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
            }
        }

        /// <summary>
        /// Clears the recent-file list only after the user confirms. The first callback deletes
        /// through the parameter file facade, and Refresh then reloads the model through the main
        /// window facade so the visible list empties. The second and third callbacks do nothing.
        /// </summary>
        private void DeleteAllRecentParameterFiles()
        {
            Request<ConfirmationYesNoOverlay>(() =>
                    {
                        ParameterFileFacade.DeleteAllRecentParameterFiles();
                        Refresh();
                    },
                    () => { }, () => { }, Translation.Engine.TranslateString("Yes"),
                    Translation.Engine.TranslateString("No"), string.Empty,
                    Translation.Engine.TranslateString("ClearParameterFileListTitle"),
                    Translation.Engine.TranslateString("ClearParameterFileListText"),
                    isGreenPrimaryButton: true, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
        }

        private void OnLicenseAgreement(string obj)
        {
            // bool.TryParse accepts only "true" or "false" in any letter case. Anything else,
            // including null, leaves the out value false. For example, "True" accepts and "yes"
            // counts as a refusal.
            Boolean.TryParse(obj, out var isLicenseAgreementAccept);

            IsLicenseAgreementAccept = isLicenseAgreementAccept;
            // The setter has already stored the value, so the field matches the property. The
            // answer is saved through the facade, and a refusal opens the info dialog again so the
            // user is asked once more.
            MainWindowFacade.SetIsLicenseAgreementAccept(_isLicenseAgreementAccept);

            if (!_isLicenseAgreementAccept)
            {
                OpenLicenseInfoDialog();
            }
        }

        private void OnSendFeedback()
        {
            // Delegates completely to MailTools and uses no view-model state.
            MailTools.SendErrorMail();
        }


        /// <summary>
        /// Removes the two state-machine handlers that Initialize added, so a disposed screen no
        /// longer reacts to device loss or unmatched devices. This happens before base.Dispose
        /// runs.
        /// </summary>
        protected override void Dispose(Boolean isDisposing)
        {
            StateMachine.IOLinkDeviceDisconnected -= IOLinkDeviceDisconnected;
            StateMachine.DeviceNotFound -= OnDeviceNotFound;

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Raised by the state machine with the electronic type and version of a device it could
        /// not match. The notice is passed to BusyIndicator.Invoke. The disconnect and the reset to
        /// Standard mode follow in this method rather than in any button callback, so they do not
        /// depend on the user's choice.
        /// </summary>
        private void OnDeviceNotFound(object sender, ElectronicTypeEventArgs e)
        {
            BusyIndicator.Invoke(() =>
            {
                // The translated message is formatted with e.Type as the first argument and
                // e.Version as the second.
                Request<ConfirmationYesNoOverlay>(() => { }, () => { }, () => { }, Translation.Engine.TranslateString("Ok"), string.Empty, string.Empty, Translation.Engine.TranslateString("DeviceNotFound"), string.Format(Translation.Engine.TranslateString("DeviceNotFoundText"), e.Type, e.Version), false, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
            });
            CommunicationFacadeSwitcher.CommunicationFacade.Disconnect();
            StateMachine.ProgramMode = ProgramMode.Standard;
        }

        public override void Initialize()
        {
            // The saved license answer is loaded first, because the last step of Initialize
            // decides from it whether to show the license dialog.
            IsLicenseAgreementAccept = MainWindowFacade.GetIsLicenseAgreementAccept();

            // A fresh UpdatesModel is filled and refreshed only to learn whether the running
            // version is the latest. The model is not kept after this method.
            UpdatesModel updatesModel = new UpdatesModel();
            UpdatesFacade.FillModel(updatesModel);
            UpdatesFacade.RefreshModel(updatesModel);

            // Only sets the flag. A latest-version result leaves it as it was.
            if (!updatesModel.CurrentVersionIsLatestVersion)
            {
                IsNewVersionAvailable = true;
            }
     
            var model = StateMachine.GetScreenModel<MainScreenModel>();
            // Model must be assigned before ResetModel runs and before the language lookup reads
            // Model.Languages.
            Model = model;

            ResetModel(Model);
            // Picks the language whose culture, as a string, equals the saved culture string. If
            // none matches, the first language is used; First throws when Languages is empty.
            // Setting the property also saves the choice again and switches the translation
            // culture.
            SelectedLanguages = Model.Languages.FirstOrDefault(x => x.Culture.ToString() == MainWindowFacade.LoadCultureInfo()) ?? Model.Languages.First();

            if (StateMachine != null)
            {
                // These subscriptions pair with the removals in Dispose. Both handlers disconnect
                // the communication facade and set the program mode back to Standard.
                StateMachine.IOLinkDeviceDisconnected += IOLinkDeviceDisconnected;
                StateMachine.DeviceNotFound += OnDeviceNotFound;
            }

            if (!IsLicenseAgreementAccept)
            {
                // The dialog is requested on a thread-pool thread through Task.Run, so Initialize
                // returns without waiting for it. OpenLicenseInfoDialog catches its own
                // exceptions.
                Task.Run(() => {
                    OpenLicenseInfoDialog();
                });
            }
        }

        /// <summary>
        /// Handles loss of the IO-Link device. The first button's callback requests a new
        /// MainScreenViewModel screen and then sets Standard mode. The second button's callback
        /// only sets Standard mode. There is no third callback.
        /// </summary>
        private void IOLinkDeviceDisconnected(object sender, EventArgs e)
        {
            var translation = Translation.Engine;
            Request<ConfirmationYesNoOverlay>(
                () =>
                {
                    Request<MainScreenViewModel>();
                    StateMachine.ProgramMode = ProgramMode.Standard;
                }
                , () =>{ StateMachine.ProgramMode = ProgramMode.Standard; }, null,
                translation.TranslateString("Ok"), string.Empty, string.Empty, translation.TranslateString("IOLinkDeviceLostConnectionHeader"), translation.TranslateString("IOLinkDeviceLostConnection"),
                isGreenPrimaryButton: false, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());

            if (StateMachine != null)
            {
                // The disconnect runs as soon as the overlay has been requested and does not wait
                // for a button. The mode reset happens only when the user answers.
                CommunicationFacadeSwitcher.CommunicationFacade.Disconnect();
            }
        }

        protected override void OnModelPropertyChanged(PropertyName property)
        {
            // Only forwards to the base implementation and adds no handling of its own.
            base.OnModelPropertyChanged(property);
        }
        #endregion

        #region Resources
        /// <summary>
        /// Gets the LicenseAgreementCommand ICommand.
        /// </summary>
        public static ICommand OpenLicenseCommand => GetResource<ICommand>();
        public static ICommand LicenseAgreementCommand => GetResource<ICommand>();

        /// <summary>
        /// Every command property here looks up its ICommand through GetResource each time it is
        /// read. The constructor binds these commands to the handlers below.
        /// </summary>
        public static ICommand ConnectDeviceCommand => GetResource<ICommand>();

        public static ICommand SettingsCommand => GetResource<ICommand>();

        /// <summary>
        /// Gets the UpdatesCommand ICommand.
        /// </summary>
        public static ICommand UpdatesCommand => GetResource<ICommand>();


        public static ICommand OperatingInstructionsCommand => GetResource<ICommand>();

        public static ICommand AppManualCommand => GetResource<ICommand>();

        public static ICommand QuickStartCommand => GetResource<ICommand>();

        public static ICommand OpenDevicePageCommand => GetResource<ICommand>();

        public static ICommand OpenParameterFileCommand => GetResource<ICommand>();

        public static ICommand ClearParameterFileListCommand => GetResource<ICommand>();

        public static ICommand OpenNewParameterFileCommand => GetResource<ICommand>();

        public static ICommand CreateReportCommand => GetResource<ICommand>();

        public static ICommand OpenOscilloscopeCommand => GetResource<ICommand>();

        public static ICommand PtsServerCommand => GetResource<ICommand>();

        public static ICommand SendFeedbackCommand => GetResource<ICommand>();

        public static ICommand UpdateToSelectedVersionCommand => GetResource<ICommand>();

        /// <summary>
        /// Gets the command to update the connected device to the newest software version available.
        /// </summary>
        public static ICommand UpdateToLatestVersionCommand => GetResource<ICommand>();

        public static ICommand OpenFileCommand => GetResource<ICommand>();
        #endregion

        #region method COMMANDS
        /// <summary>
        /// Acts as a toggle. When no device is connected it opens the device chooser. When one is
        /// connected it disconnects, clears the connected device ID and refreshes the model, in
        /// that order, so Refresh sees the disconnected state.
        /// </summary>
        private void ConnectDevice()
        {
            if (!Model.IsDeviceConnected)
            {
                Request<ChooseConnectedDevicesOverlay>();
            }
            else
            {
                DisconnectDevice();
                Model.ConnectedDeviceId = null;
                MainWindowFacade.Refresh(Model, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);
            }        
        }

        private void OnOpenFile()
        {
            // Matches the command's can-execute predicate, so a direct Execute with no selection
            // does nothing.
            if (Model.SelectedParameterFile != null)
            {
                OpenSelectedParameterFile(Model.SelectedParameterFile.FileLocation);
            }
        }

        private void OnSelectFirmwareVersion()
        {
            // The chooser gets two callbacks. The first only opens the update status overlay. The
            // second receives the chosen file name and the major-version flag and passes them to
            // the save-before-update prompt.
            Request<ChooseFirmwareOverlay>(new Action(() =>
            {
                OpenFirmwareUpdateStatusOverlay();
            }), new Action<string, bool>((fileName, checkMajorVersion) =>
            {
                CheckDataNeedsToBeSaved(fileName, checkMajorVersion);
            }));
        }

        private void OnUpdateToNewestVersion()
        {
            // The status overlay is shown before the download starts.
            OpenFirmwareUpdateStatusOverlay();

            // The newest version comes from the state machine, and its bytes are written to a
            // fixed file name in the device page save folder. A later download overwrites an
            // earlier one. The save prompt then runs with checkMajorVersion left at false.
            var firmwareVersion = StateMachine.GetNewestVersion();
            var fileData = UpdatesFacade.DownloadFirmwareFile(firmwareVersion);
            var fileName =  Path.Combine(DevicePageFacade.GetSavePath().FullName, "tempfile.iolfw");
            File.WriteAllBytes(fileName, fileData);

            CheckDataNeedsToBeSaved(fileName);
        }

        /// <summary>
        /// Three-button prompt before an update. The first button saves the current file and then
        /// updates. The second updates without saving. The third cancels and does nothing. Both
        /// update paths check compatibility the same way.
        /// </summary>
        private void CheckDataNeedsToBeSaved(string fileName, bool checkMajorVersion = false)
        {
            var translation = Translation.Engine;

            Request<ConfirmationYesNoOverlay>(() =>
            {
                // The update goes ahead only when the save dialog was confirmed. Cancelling that
                // dialog ends the flow without any update.
                if (SaveAsParameterFile())
                {
                    OpenFirmwareUpdateStatusOverlay();

                    // Casting the current communication facade to IOLinkCommunicationFacade throws
                    // InvalidCastException if another facade type is active.
                    var firmwareUpdateResult = ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).StartFirmwareUpdate(fileName, checkMajorVersion);
                    // An incompatible result shows only a notice. A downgrade result shows a
                    // warning whose first button starts the update. Any other result shows the
                    // status overlay and calls the one-argument StartFirmwareUpdate.
                    if (firmwareUpdateResult == FirmwareCompatibility.IncompatibleVersion)
                    {
                        ShowIncompatibleVersionOverlay();
                    }
                    else if (firmwareUpdateResult == FirmwareCompatibility.FirmwareDowngrade)
                    {
                        ShowFirmwareDowngradeWarningOverlay(fileName);
                    }
                    else
                    {
                        OpenFirmwareUpdateStatusOverlay();
                        ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).StartFirmwareUpdate(fileName);
                    }
                }
            }
                , () =>
                {
                    // The second button's path repeats the compatibility handling of the first,
                    // but without saving the parameter file.
                    OpenFirmwareUpdateStatusOverlay();

                    var firmwareUnpdateResult = ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).StartFirmwareUpdate(fileName, checkMajorVersion);
                    if (firmwareUnpdateResult == FirmwareCompatibility.IncompatibleVersion)
                    {
                        ShowIncompatibleVersionOverlay();
                    }
                    else if (firmwareUnpdateResult == FirmwareCompatibility.FirmwareDowngrade)
                    {
                        ShowFirmwareDowngradeWarningOverlay(fileName);
                    }
                    else
                    {
                        OpenFirmwareUpdateStatusOverlay();
                        ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).StartFirmwareUpdate(fileName);
                    }
                }, () =>
                {
                }, translation.TranslateString("FirmwareUpdateContinue"), translation.TranslateString("FirmwareUpdateContinueWithoutSaving"), translation.TranslateString("Cancel"), translation.TranslateString("FirmwareUpdateWarningHeader"), translation.TranslateString("FirmwareUpdateWarningText"),
                isGreenPrimaryButton: true, isRedPrimaryButton: true, parameters: new ConfirmationYesNoOverlayModel());
        }

        /// <summary>
        /// Notice with one button. All three callbacks are empty, so no update is started from
        /// here.
        /// </summary>
        private void ShowIncompatibleVersionOverlay()
        {
            var translation = Translation.Engine;
            Request<ConfirmationYesNoOverlay>(() =>
            {
            }, () =>{
            }, () =>
            {
            }, translation.TranslateString("IncompatibleFirmwareOkButton"), "", "",
                translation.TranslateString("IncompatibleFirmwareHeader"), translation.TranslateString("IncompatibleFirmwareText"), false, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
        }

        /// <summary>
        /// Only the first button continues. It shows the status overlay and calls
        /// StartFirmwareUpdate with just the file name. The cancel button does nothing.
        /// </summary>
        private void ShowFirmwareDowngradeWarningOverlay(string fileName)
        {
            var translation = Translation.Engine;
            Request<ConfirmationYesNoOverlay>(() =>
            {
                OpenFirmwareUpdateStatusOverlay();
                ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).StartFirmwareUpdate(fileName);
            }, () =>
            {
            }, () =>
            {
            }, translation.TranslateString("FirmwareDowngradeOkButton"), translation.TranslateString("FirmwareDowngradeCancelButton"),
                string.Empty, translation.TranslateString("FirmwareDowngradeHeader"), translation.TranslateString("FirmwareDowngradeText"), isGreenPrimaryButton: true, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
        }

        /// <summary>
        /// Returns true only when the user confirms the save dialog with a non-empty name and the
        /// parameter file has been saved there. Otherwise it returns false and nothing is written.
        /// </summary>
        public bool SaveAsParameterFile()
        {
            var translation = Translation.Engine;
            // With no file name yet, a default name in the device page save folder is set, so the
            // dialog below always has a directory and a name. If GetSavePath returns null, the ?.
            // operator leaves the path starting with the backslash.
            if (StateMachine.ParameterFile.Filename == null)
            {
                StateMachine.ParameterFile.Filename = new FileInfo(DevicePageFacade.GetSavePath()?.ToString() + "\\Neue Datei.pxdx");
            }

            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "GalraVia|*.pxdx";
            saveFileDialog.Title = translation.TranslateString("SaveFileDialogTitle");
            // Filename is non-null here because of the step above. Its directory becomes the
            // dialog's starting folder.
            saveFileDialog.InitialDirectory = StateMachine.ParameterFile.Filename.Directory.ToString();
            saveFileDialog.FileName = StateMachine.ParameterFile.Filename.Name;

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != string.Empty)
            {
                // The state machine's file takes the chosen path before saving, so later saves and
                // the recent-file list use that path.
                StateMachine.ParameterFile.Filename = new FileInfo(saveFileDialog.FileName);

                // A null CustomerAreaId is passed as 0.
                DevicePageFacade.SaveParameterFile(StateMachine.ParameterFile, StateMachine.IsDeviceConnected, StateMachine.ProgramMode, StateMachine.CustomerAreaId ?? 0);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Every step of the update flow requests this same overlay, sometimes more than once in a
        /// row.
        /// </summary>
        private void OpenFirmwareUpdateStatusOverlay()
        {
            Request<FirmwareupdateOverlay>();
        }

        private void DisconnectDevice()
        {
            // Disconnects first, then resets the mode, the connection flags and the hardware key.
            // The loaded parameter file object is kept but emptied with Clear.
            CommunicationFacadeSwitcher.CommunicationFacade.Disconnect();

            StateMachine.ProgramMode = ProgramMode.Standard;
            StateMachine.IsDeviceConnected = false;
            StateMachine.ConnectedDevice_HW_ID_Key = null;
            StateMachine.ParameterFile.IsConnected = false;
            StateMachine.ParameterFile.Clear();

        }

        private void OpenSettings()
        {
            Request<SettingOverlay>();
        }

        /// <summary>
        /// Unlike the other overlays here, this one is requested with the main window as its
        /// argument.
        /// </summary>
        private void OpenUpdates()
        {
            Request<UpdatesOverlay>(WindowManager.MainWindow);
        }

        private void OpenOperatingInstructions()
        {
            MainWindowFacade.OpenOperatingInstructions();
        }

        private void OpenLicense()
        {
            MainWindowFacade.OpenLicense();
        }

        private void OnPtsServer()
        {
            MainWindowFacade.OpenPtsServer();
        }

        private void OpenAppManual()
        {
            var translation = Translation.Engine;
            // Like the quick start: a false result from the facade shows a one-button notice, and
            // nothing else happens.
            var result = MainWindowFacade.OpenAppManual();
            if (!result)
            {
                Request<ConfirmationYesNoOverlay>(() => { }, null, null, translation.TranslateString("Ok"),
                    string.Empty, string.Empty, translation.TranslateString("ManualNotFoundTitle"),
                    translation.TranslateString("ManualNotFound"), false,
                    isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());

            }
        }

        private void OpenDevicePage()
        {
            Request<DevicePage>();
        }

        /// <summary>
        /// Used as the firmware-select callback and for the connected-device case. It attaches the
        /// firmware and then continues with the file's own Filename, turned into a path with
        /// FileInfo.ToString.
        /// </summary>
        private void AddFirmwareToParameterFile(Firmware firmware, ParameterFile candidateParameterFile)
        {
            candidateParameterFile.Firmware = firmware;
            OpenSelectedParameterFileInternal(candidateParameterFile, candidateParameterFile.Filename.ToString());
        }

        private void OpenSelectedParameterFile(string filename)
        {
            var candidateParameterFile = StateMachine.ReadParameterFileContents(filename);

            // A file without a firmware version gets one: the connected device's, or one the user
            // picks; IO-Link files open without it.
            if (candidateParameterFile == null)
            {
                // ReadParameterFileContents returned null. The path is removed from the recent
                // files, a notice is shown and the model is refreshed.
                OpenFilePathDoesNotExistDialog(filename);
            }
            else if (candidateParameterFile.Firmware == null)
            {
                if (StateMachine.IsDeviceConnected && !candidateParameterFile.IsIOLinkDevice)
                {
                    // Only the version is copied from the currently loaded file. For example, if
                    // that file's firmware version is 2.1, the candidate opens as 2.1.
                    AddFirmwareToParameterFile(new Firmware() { Version = StateMachine.ParameterFile.Firmware.Version}, candidateParameterFile);
                }
                else if(candidateParameterFile.IsIOLinkDevice)
                {
                    OpenSelectedParameterFileInternal(candidateParameterFile, filename);
                }
                else
                {
                    // The user picks a firmware. The overlay then calls AddFirmwareToParameterFile
                    // with that firmware and this candidate.
                    Request<FirmwareSelectOverlay>(new Action<Firmware, ParameterFile>(AddFirmwareToParameterFile), candidateParameterFile);
                }
            }
            else
            {
                OpenSelectedParameterFileInternal(candidateParameterFile, filename);
            }

        }


        /// <summary>
        /// Decides how a readable candidate file is loaded. Parameters are first filled from the
        /// database. If no connected file is loaded, the candidate opens directly. Otherwise its
        /// device identity and firmware are compared with the connected file: matches open
        /// directly, close matches ask for confirmation, and a different module is only reported.
        /// </summary>
        private void OpenSelectedParameterFileInternal(ParameterFile candidateParameterFile, string filename)
        {
            var fileInfo = new FileInfo(filename);

            // Fills the candidate from the database using its own device code and firmware and the
            // current connection state, before any comparison.
            StateMachine.FillParametersByDB(candidateParameterFile, candidateParameterFile.FileDataParameter, candidateParameterFile.DeviceCode, candidateParameterFile.Firmware, StateMachine.IsDeviceConnected);

            if (candidateParameterFile == null)
            {
                var translation = Translation.Engine;
                Request<ConfirmationYesNoOverlay>(
                    () => { }, null, null, translation.TranslateString("Ok"), string.Empty, string.Empty,
                    translation.TranslateString("FileDoesNotExistTitle"),
                    translation.TranslateString("FileDoesNotExist"), isGreenPrimaryButton: false,
                    isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
                // Removes the path from the recent-file list after the notice is requested.
                DevicePageFacade.RemoveRecentParameterFiles(filename);
            }
            else if (StateMachine.ParameterFile?.IsConnected == true)
            {
                // Check different conditions
                if (StateMachine.ParameterFile.IsIOLinkDevice && StateMachine.ProgramMode == ProgramMode.Parameter)
                {
                    // Group names for both device IDs are looked up in advance, because the
                    // mismatch message below shows them next to each ID and firmware version.
                    var connectedDeviceIdGroupName = DeviceIdFacade.GetDeviceIdGroupName(StateMachine.ParameterFile?.DeviceId);
                    var savedDeviceIdGroupName = DeviceIdFacade.GetDeviceIdGroupName(candidateParameterFile.DeviceId);

                    if (StateMachine.ParameterFile?.DeviceId == candidateParameterFile?.DeviceId &&
                        StateMachine.ParameterFile?.Firmware?.Version == candidateParameterFile?.Firmware?.Version)
                    {
                        //It is the same device-id, as in the parameter file. --> choose whatever to load
                        OpenParamaterFileDialog(candidateParameterFile, fileInfo);   
                    }
                    else
                    {
                        //It is the a different device-id than in the parameter file
                        Request<ConfirmationYesNoOverlay>(() =>
                            {
                                //Open dialog
                                OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                            }, () =>
                            {
                                //Don't open dialog
                            }, null, Translation.Engine.TranslateString("Ok"), Translation.Engine.TranslateString("Cancel"),
                            string.Empty, Translation.Engine.TranslateString("IOLinkDeviceDifferencesTitle"), string.Format(Translation.Engine.TranslateString("IOLinkDeviceDifferencesText"), connectedDeviceIdGroupName, StateMachine.ParameterFile?.DeviceId, StateMachine.ParameterFile?.Firmware?.Version?.ToString(), savedDeviceIdGroupName, candidateParameterFile?.DeviceId, candidateParameterFile?.Firmware?.Version?.ToString()),
                            isGreenPrimaryButton: true,
                            isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile });
                       
                    }
                }
                else if ((!StateMachine.ParameterFile.IsIOLinkDevice && StateMachine.ParameterFile?.DeviceCode == candidateParameterFile?.DeviceCode) ||
                         (StateMachine.ParameterFile.IsIOLinkDevice && DeviceIdFacade.DeviceIdsAreCompatible(StateMachine.ParameterFile?.DeviceId, candidateParameterFile?.DeviceId) && StateMachine.ParameterFile?.IsIOLinkDevice == candidateParameterFile?.IsIOLinkDevice))
                {
                    // Compatible but unequal IO-Link device IDs ask for confirmation, showing both
                    // IDs. The first button loads the file.
                    if (StateMachine.ParameterFile.IsIOLinkDevice && StateMachine.ParameterFile?.DeviceId != candidateParameterFile?.DeviceId &&
                        DeviceIdFacade.DeviceIdsAreCompatible(StateMachine.ParameterFile?.DeviceId, candidateParameterFile?.DeviceId))
                    {
                        Request<ConfirmationYesNoOverlay>(() =>
                            {
                                OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                            }, null, null, Translation.Engine.TranslateString("LoadAnyways"),
                            Translation.Engine.TranslateString("Cancel"), string.Empty,
                            Translation.Engine.TranslateString("DeviceIdIsDifferentTitle"),
                            String.Format(Translation.Engine.TranslateString("DeviceIdIsDifferentReject"), StateMachine.ParameterFile?.DeviceId.ToString(),  candidateParameterFile?.DeviceId.ToString()),
                            isGreenPrimaryButton: true, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile});
                    }
                    else if (StateMachine.ParameterFile.Firmware?.Version != candidateParameterFile.Firmware?.Version)
                    {
                        // Different firmware versions ask for confirmation for non-IO-Link files,
                        // or in Parameter or Test mode. An IO-Link file in any other mode loads
                        // without asking. For example, an IO-Link file with firmware 1.0 against a
                        // connected 1.1 in Standard mode opens straight away.
                        if(!candidateParameterFile.IsIOLinkDevice || StateMachine.ProgramMode == ProgramMode.Parameter || StateMachine.ProgramMode == ProgramMode.Test)
                        {
                            Request<ConfirmationYesNoOverlay>(() =>
                            {
                                OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                            }, null, null, Translation.Engine.TranslateString("LoadAnyways"),
                            Translation.Engine.TranslateString("Cancel"), string.Empty,
                            Translation.Engine.TranslateString("FirmwareIsDifferentTitle"),
                            String.Format(Translation.Engine.TranslateString("FirmwareIsDifferentReject"), StateMachine.ParameterFile.Firmware?.Version?.ToString(), candidateParameterFile.Firmware?.Version?.ToString()),
                            isGreenPrimaryButton: true, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile});
                        }
                        else
                        {
                            OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                        }
                    }
                    else
                    {
                        OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                    }
                }
                else
                {
                    // Different module: the first callback is empty, so the file is not loaded
                    // from this path.
                    Request<ConfirmationYesNoOverlay>(() =>
                    {
                    }, null, null, Translation.Engine.TranslateString("Ok"),
                        Translation.Engine.TranslateString("Cancel"), string.Empty,
                        Translation.Engine.TranslateString("ModuleIsDifferentTitle"),
                        Translation.Engine.TranslateString("ModuleIsDifferentReject"), isGreenPrimaryButton: false,
                        isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile});
                }
            }
            else
            {
                OpenParamaterFileDialog(candidateParameterFile, fileInfo);
            }
        }

        private void OpenParamaterFileDialog(ParameterFile candidateParameterFile, FileInfo fileInfo)
        {
            // Lists the parts of the candidate that can be loaded over the current file. With zero
            // or one entry, loading starts at once. With more, the overlay lets the user choose,
            // and its callback passes the chosen list on.
            var contents = LoadParameterfileOverlay.GetParameterFileContents(candidateParameterFile, StateMachine.ParameterFile);
            if (contents.Count <= 1)
            {
                LoadParameterFileData(contents, candidateParameterFile, fileInfo);
            }
            else
            {
                Request<LoadParameterfileOverlay>((Action<List<LoadParameterFileSettings>>)((data) =>
                {
                    LoadParameterFileData(data, candidateParameterFile, fileInfo);
                }), candidateParameterFile, StateMachine.ParameterFile, contents, StateMachine.ProgramMode);
            }
        }

        private void LoadParameterFileData(List<LoadParameterFileSettings> data, ParameterFile candidateParameterFile, FileInfo fileInfo)
        {
            // Loads the chosen parts into the state machine, then shows the device page.
            StateMachine.LoadParameterFile(data, candidateParameterFile, true, fileInfo);
            OpenDevicePage();
        }

        private void OpenParameterFile()
        {
            // Allows a single file, and the filter accepts both extensions. A confirmed dialog
            // with an empty name is ignored.
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Multiselect = false;
            dialog.DefaultExt = ".pxd|.pxdx";
            dialog.Filter = "PxD|*.pxd;*.pxdx";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!string.IsNullOrEmpty(dialog.FileName))
                {
                    OpenSelectedParameterFile(dialog.FileName);
                }
            }

        }

        private void OpenOscilloscope()
        {
            Request<OscilloscopeSettings>();
        }

        private void CreateReport()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // Suggests a fixed report name in the main window save folder. The report is built
            // from the current parameter file in the selected language.
            dialog.InitialDirectory = MainWindowFacade.GetSavePath().FullName;
            dialog.Filter = "Excel Reports |*.xlsx";
            dialog.DefaultExt = ".xlsx";
            dialog.FileName = "ValveReport.xlsx";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(dialog.FileName))
            {
                var reportFile = new FileInfo(dialog.FileName);
                try
                {
                    // DirectoryInfo.Create does nothing when the folder already exists. Any
                    // failure here or while building the report is logged and shown as a
                    // one-button notice, not rethrown.
                    reportFile.Directory.Create();
                    StateMachine.CreateXlsxReport(StateMachine.ParameterFile, SelectedLanguages, reportFile);
                }
                catch (Exception ex)
                {
                    NLog.LogManager.GetCurrentClassLogger().Error(ex, "Valve Report was not created");
                    Request<ConfirmationYesNoOverlay>(
                        () => { }, null, null, Translation.Engine.TranslateString("Ok"), string.Empty, string.Empty,
                        Translation.Engine.TranslateString("ReportWasNotCreatedTitle"),
                        Translation.Engine.TranslateString("ReportWasNotCreated"),
                        isGreenPrimaryButton: false, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel());
                }
            }
        }

        /// <summary>
        /// Disconnects the connected device and checks of the firmware is compatible. The PxD file is then set as current ParameterFile.
        /// </summary>
        /// <param name="candidateParameterFile">Candidate parameter file.</param>
        private void DisconnectDeviceAndCheckFirmware(ParameterFile candidateParameterFile)
        {
            // Disconnecting first clears the old file through DisconnectDevice before the
            // candidate replaces it, so Clear never touches the candidate.
            DisconnectDevice();

            StateMachine.ParameterFile = candidateParameterFile;

            CheckParameterFileFirmware(candidateParameterFile);
        }

        /// <summary>
        /// Checks if the firmware of the parameter file and the connected PxD are the same
        /// </summary>
        /// <param name="candidateParameterFile">Candidate parameter file.</param>
        private void CheckParameterFileFirmware(ParameterFile candidateParameterFile)
        {
            // && binds tighter than ||, so this branch runs when the candidate has no firmware, or
            // when a current file exists and its Firmware differs from the candidate's.
            if (candidateParameterFile.Firmware == null ||
                StateMachine.ParameterFile != null && candidateParameterFile.Firmware != StateMachine.ParameterFile.Firmware)
            {
                // When connected, confirming calls SetFirmwareAsStandard, with the candidate
                // passed through the overlay model. When not connected, the user picks a firmware,
                // and OpenDevicePage(Firmware, ParameterFile) continues.
                if (StateMachine.IsDeviceConnected)
                {
                    Request<ConfirmationYesNoOverlay>(
                        new Action<ParameterFile>(SetFirmwareAsStandard), null, null, Translation.Engine.TranslateString("LoadAnyways"),
                        Translation.Engine.TranslateString("Cancel"), string.Empty,
                        Translation.Engine.TranslateString("FirmwareIsDifferentTitle"),
                        string.Format(Translation.Engine.TranslateString("FirmwareIsDifferent"),
                            StateMachine.ParameterFile.Firmware?.Version?.ToString()), true,
                        false, new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile });
                }
                else
                {
                    //parameterFile open, with wrong dev
                    Request<FirmwareSelectOverlay>(new Action<Firmware, ParameterFile>(OpenDevicePage), candidateParameterFile);
                }
            }
            else
            {
                // Matching firmware: the parameters are filled and the device page opens without a
                // prompt.
                FillParameterFileParameters(candidateParameterFile);
                OpenDevicePageWithParameterFile();
            }
        }


        private void FillParameterFileParameters(ParameterFile candidateParameterFile)
        {
            // Online filling writes the candidate's file data into the current state-machine file.
            // Only the database path makes the candidate the state machine's current file.
            if (StateMachine.IsDeviceConnected)
            {
                ParameterFacade.FillParametersOnline(candidateParameterFile.FileDataParameter, StateMachine.ParameterFile, CommunicationFacadeSwitcher.ParameterValueConverterSet, StateMachine.ProgramMode);
            }
            else
            {
                ParameterFacade.FillParametersByDB(candidateParameterFile,
                    candidateParameterFile.FileDataParameter, candidateParameterFile.DeviceCode,
                    candidateParameterFile.Firmware, StateMachine, null, true);

                StateMachine.ParameterFile = candidateParameterFile;
            }
        }


        private void OpenNewParameterFile()
        {
            // A connected device already provides a parameter file, so the device page opens
            // directly. Otherwise the new-file overlay calls OpenDevicePage(string, ModuleType?,
            // string).
            if (StateMachine.IsDeviceConnected)
            {
                Request<DevicePage>();
            }
            else
            {
                Request<NewParameterFileOverlay>((Action<String, ModuleType?, String>) (OpenDevicePage));
            }
        }


        private void OpenFilePathDoesNotExistDialog(string notExistingFilePath)
        {
            // The stale path is removed before the notice, and Refresh then updates the model so
            // the list on screen drops it.
            DeleteFilePathFromRecentFiles(notExistingFilePath);

            var translation = Translation.Engine;
            Request<ConfirmationYesNoOverlay>(() => { }, () => { }, () => { }, translation.TranslateString("Ok"), translation.TranslateString("No"), translation.TranslateString("Cancel"),
                translation.TranslateString("FileDoesNotExistTitle"), translation.TranslateString("FileDoesNotExist"),isGreenPrimaryButton: false, isRedPrimaryButton: false, parameters: new ConfirmationYesNoOverlayModel()
                );
            MainWindowFacade.Refresh(Model, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);
        }


        /// <summary>
        /// Open parameter file or create a new one and open the command page
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="moduleType">Type of the module.</param>
        private void OpenDevicePage(string fileName, ModuleType? moduleType, string firmware)
        {
            // The firmware string is parsed with new Version. For example, "1.4" gives major 1 and
            // minor 4, while null or a malformed string throws. The file path joins the save
            // folder and the file name with a backslash.
            var deviceCode = MainWindowFacade.GetDeviceCode(moduleType);
            StateMachine.CreateParameterFile(deviceCode, new Firmware() { Version = new Version(firmware) }, new FileInfo(MainWindowFacade.GetSavePath().FullName + "\\" + fileName));

            Request<DevicePage>();
        }

        /// <summary>
        /// Opens the device page with a given Candidate parameter file.
        /// </summary>
        /// <param name="firmware">Current Firmware. Could be old Firmware version</param>
        /// <param name="candidateParameterFile">The candidate parameter file</param>
        private void OpenDevicePage(Firmware firmware, ParameterFile candidateParameterFile)
        {
            candidateParameterFile.Firmware = firmware;

            // Fills the parameters and then copies the candidate's filename onto the state
            // machine's file. In the online path the candidate never becomes the current file, so
            // the name would otherwise be lost.
            FillParameterFileParameters(candidateParameterFile);

            StateMachine.ParameterFile.Filename = candidateParameterFile.Filename;

            OpenDevicePageWithParameterFile();
        }


        private void SetFirmwareAsStandard(ParameterFile candidateParameterFile)
        {
            // Parses the connected device's firmware string from the model into a Version and sets
            // it on the current file, not on the candidate. A malformed string throws here.
            StateMachine.ParameterFile.Firmware = new Firmware() { Version = new Version(Model.ConnectedDeviceFirmware) };

            FillParameterFileParameters(candidateParameterFile);

            StateMachine.ParameterFile.Filename = candidateParameterFile.Filename;

            OpenDevicePageWithParameterFile();
        }

        private void OpenDevicePageWithParameterFile()
        {
            // Try to Fill the Parameters again to see if we should show device-specific parameters which we couldn't show before because we had no deviceCode
            if (StateMachine.ParameterFile.Parameters == null)
            {
                // Runs only when the current file has no Parameters yet, filling it from the
                // database with its own device code and firmware.
                MainWindowFacade.FillParametersByDB(StateMachine.ParameterFile,
                    StateMachine.ParameterFile.FileDataParameter, StateMachine.ParameterFile.DeviceCode,
                    StateMachine.ParameterFile.Firmware, StateMachine, null, true);
            }

            // The recent-file list is passed as a copy made by ToList, together with the file that
            // has just been opened.
            MainWindowFacade.UpdateRecentParameterFiles(Model.RecentParameterFiles.ToList(), StateMachine.ParameterFile);

            MainWindowFacade.Refresh(Model, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);

            // The device page is requested last, after the model has been refreshed.
            Request<DevicePage>();
        }

        private void DeleteFilePathFromRecentFiles(string notExistingFilePath)
        {
            // Passes a copy of the recent-file list together with the path to remove.
            MainWindowFacade.RemoveFileFromRecentParameterFiles(Model.RecentParameterFiles.ToList(), notExistingFilePath);
        }


        public override void Refresh()
        {
            base.Refresh();
            // After the base refresh, the facade rebuilds the model from the current file, program
            // mode and state machine.
            MainWindowFacade.Refresh(Model, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);
        }
        #endregion
        #endregion
    }
}
