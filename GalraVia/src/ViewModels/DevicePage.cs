/*
 * Backs the device screen for the open parameter file. It fills the header from that file and
 * shows a content page in ContentFunction, which is either a device view chosen by module type or
 * a parameter list for one group. It also turns registered commands into overlays and calls on the
 * active communication facade. StateMachine holds the file, the connection and the program mode,
 * and reads started here reload the screen when the facade raises DataLoadingCompleted. Closing is
 * a chain of overlays (send, save file, save to valve, main screen) steered by _isClosing.
 * _lastControlType and _lastParameterGroupId let the shown group be found again after the model is
 * rebuilt.
 */
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Shared.Event;
using GalraVia.Shared.Tools;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.BaseOverlays;
using GalraVia.Wpf.ViewModels.DeviceModels;
using GalraVia.Wpf.ViewModels.DevicePages;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using JALVARIO;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Commands;
using GalraVia.Shared.Enums;
using GalraVia.Models.Wpf;
using Ninject;
using GalraVia.Shared;
using IScreenViewModel = GalraVia.Wpf.Internal.IScreenViewModel;
using ParameterModel = GalraVia.Models.Wpf.Parameters.ParameterModel;
using System.IO.Packaging;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;

namespace GalraVia.Wpf.ViewModels
{
    /// <summary>
    /// Screen view model over DevicePageModel. Initialize must run before InitializeComplete,
    /// because SetContentPage, called from InitializeComplete, walks Model.MenuModel to reset the
    /// menu highlight.
    /// </summary>
    public class DevicePage : ScreenViewModel<DevicePageModel>  // Geräteseite
    {
        #region Properties

        /// <summary>
        /// The new modifier hides any base member of the same name, so code in this class binds to
        /// these instances. Ninject fills the [Inject] properties by property injection after the
        /// object is built, so they are not yet set inside a constructor.
        /// </summary>
        [Ninject.Inject]
        public new IDevicePageFacade DevicePageFacade { get; set; }
        [Ninject.Inject]
        public new IDeviceIdFacade DeviceIdFacade { get; set; }
        [Ninject.Inject]
        public new IParameterFacade ParameterFacade { get; set; }
        [Ninject.Inject]
        public new SettingsService SettingService { get; set; }
        /// <summary>
        /// Gives access to the active communication facade. Every device call in this class goes
        /// through CommunicationFacadeSwitcher.CommunicationFacade, so whichever facade is current
        /// at the moment of the call is the one used.
        /// </summary>
        [Ninject.Inject]
        public new CommunicationFacadeSwitcher CommunicationFacadeSwitcher { get; set; }
        [Ninject.Inject]
        public new IOscilloscopeSettingsFacade OscilloscopeSettingsFacade { get; set; }
        /// <summary>
        /// True from Close until GoToMainScreen runs or a Save As dialog is cancelled. While it is
        /// set, SendParameterValues, SendParameterValuesToValve, SaveParameter,
        /// SaveParameterToValve, SaveParameterFile and SaveCheckParameterFile each pass on to the
        /// next step of the close chain instead of staying on the page.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// Initialize writes this field directly from IOLinkOsciSettingsProvider, so no change
        /// notification is raised for that first value. Only the property setter notifies.
        /// </summary>
        private IOLinkOscilloscopeSettings _ioLinkOscilloscopeSettings;
        public IOLinkOscilloscopeSettings IOLinkOscilloscopeSettings
        {
            get { return _ioLinkOscilloscopeSettings; }
            set
            {
                _ioLinkOscilloscopeSettings = value;
                OnPropertyChanged(() => IOLinkOscilloscopeSettings);
            }
        }

        /// <summary>
        /// Raising SelectedParameterGroup goes through the OnPropertyChanged override, which opens
        /// the group when it is not null. OnParameterGroup therefore writes _selectedParameterGroup
        /// directly; going through the setter would call OnParameterGroup again without end.
        /// </summary>
        private ParameterGroupModel _selectedParameterGroup;
        public ParameterGroupModel SelectedParameterGroup
        {
            get { return _selectedParameterGroup; }
            set
            {
                _selectedParameterGroup = value;
                OnPropertyChanged(() => SelectedParameterGroup);
                // The tab caption depends on the selection, so it is raised together with it.
                OnPropertyChanged(() => OsciFirstTabText);
            }
        }

        /// <summary>
        /// Picks the first tab caption. For example, with no group selected in Standard mode the
        /// result is the translated "DeviceModelTabTitle"; once any group is selected, or in
        /// Fachkraft mode, it is "ParameterListTabTitle".
        /// </summary>
        public string OsciFirstTabText
        {
            get
            {
                if (SelectedParameterGroup != null || ProgramMode == ProgramMode.Fachkraft) return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ParameterListTabTitle");

                return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("DeviceModelTabTitle");
            }
        }

        /// <summary>
        /// Index of the selected tab. The setter converts the index into a DeviceModelMode and
        /// passes it to StateMachine.
        /// </summary>
        private int _selectedTab;
        public int SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            set
            {
                _selectedTab = value;
                // ToEnum maps the tab index onto DeviceModelMode. OnParameterGroup sets 0 before
                // it shows a group, which also switches the state machine mode.
                StateMachine.ChangeDeviceModelMode(value.ToEnum<DeviceModelMode>());
                OnPropertyChanged(() => SelectedTab);
            }
        }

        public ObservableCollection<MenuItem> Items { get; set; }

        /// <summary>
        /// Traffic-light state of the open file against the device. Red is tested first, so a file
        /// that both differs from the valve and still has a pending save to valve reports Red, not
        /// Yellow. Green covers everything else.
        /// </summary>
        public ParameterStateEnum ParameterState
        {
            get
            {
                if (StateMachine.ParameterFile.HasParametersDifferentFromValve)
                {
                    return ParameterStateEnum.Red;
                }
                if (StateMachine.ParameterFile.HasSaveToValve)
                {
                    return ParameterStateEnum.Yellow;
                }
                return ParameterStateEnum.Green;
            }
        }

        /// <summary>
        /// Translated name of the current ParameterState value. The OnPropertyChanged override
        /// raises it together with ParameterState after almost every other property change.
        /// </summary>
        public string ParameterStateText
        {
            get
            {
                return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateEnum(ParameterState);
            }
        }

        #endregion

        /// <summary>
        /// Starts a full parameter read and returns without waiting for it. The busy indicator
        /// starts at once, and OnDataLoadingCompleted is subscribed before the read begins so a
        /// fast completion is not missed. That handler removes itself, so each call serves exactly
        /// one completion.
        /// </summary>
        private void ReadAllParameters(bool wait = false)
        {
            BusyIndicator.Start();
            CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += new EventHandler<EventArgs>(OnDataLoadingCompleted);

            // With wait set, the read starts 2000 ms later on a pool thread. The method still
            // returns at once in both branches.
            if (wait)
            {
                Task.Run(async () => {
                    await Task.Delay(2000);
                    await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync();
                }
                );
                return;
            }

            Task.Run(async () => { await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync().ConfigureAwait(true); });
        }

        /// <summary>
        /// Awaitable form of ReadAllParameters, used where the caller continues after the read,
        /// such as the CPU restart and the redownload prompt. The screen is still reloaded by
        /// OnDataLoadingCompleted, not by the caller.
        /// </summary>
        private async Task ReadAllParametersAsync(bool wait = false)
        {
            BusyIndicator.Start();
            CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += new EventHandler<EventArgs>(OnDataLoadingCompleted);

            if (wait)
            {
                // Waits 2000 ms before reading when wait is set. CPURestart passes true here.
                await Task.Delay(2000);
                await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync().ConfigureAwait(true);
            }
            else
            {
                await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Hooks the StateMachine events this page reacts to. Initialize calls it as its last step.
        /// Dispose removes these handlers, and so does OnProgramModeChanged before it replaces the
        /// page.
        /// </summary>
        private void RegisterEvents()
        {
            StateMachine.ProgramModeChanged += new EventHandler<ProgrammModeChangedEventArgs>(OnProgramModeChanged);
            StateMachine.IOLinkDataOutputChanged += new EventHandler<EventArgs>(IOLinkDataOutputChanged);
            StateMachine.IOLinkDataInputChanged += new EventHandler<EventArgs>(IOLinkDataInputChanged);
        }

        /// <summary>
        /// Rebuilds the model for the new mode, then looks for a group of the last shown control
        /// type that still has parameters visible in that mode. Depending on the device and the
        /// result, it waits for a data load, reopens the group, or replaces the whole page.
        /// </summary>
        private void OnProgramModeChanged(object sender, EventArgs e)
        {
            StateMachine.RefreshScreenModel(Model);
            ParameterGroupModel parameterGroup;

            if (ProgramMode == ProgramMode.Fachkraft)
            {
                // In Fachkraft mode a group counts when any of its parameters has a
                // DeveloperPermission other than none.
                parameterGroup = Model.ParameterGroups.Where(x => x.Parameters.Any(y => y.DeveloperPermission != GalraViaRightsEnum.none))
                    .FirstOrDefault(x => x.ControlType == _lastControlType);
            }
            else if (ProgramMode == ProgramMode.Communication)
            {
                // In Communication mode visibility depends on the customer area id held by
                // StateMachine, through ShouldDisplayInCustomerArea.
                parameterGroup = Model.ParameterGroups.Where(x => x.Parameters.Any(y => y.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId)))
                    .FirstOrDefault(x => x.ControlType == _lastControlType);
            }
            else if (ProgramMode == ProgramMode.Experte)
            {
                parameterGroup = Model.ParameterGroups.Where(x => x.Parameters.Any(y => y.ExpertPermission != GalraViaRightsEnum.none))
                    .FirstOrDefault(x => x.ControlType == _lastControlType);
            }
            else parameterGroup = Model.ParameterGroups.Where(x => x.Parameters.Any(y => y.UserPermission != GalraViaRightsEnum.none))
                    .FirstOrDefault(x => x.ControlType == _lastControlType);

            // The two clauses differ only in the mode. A connected IO-Link device in Fachkraft or
            // Communication mode only subscribes OnDataLoadingCompleted without starting a read,
            // so the page reloads when the facade next raises DataLoadingCompleted.
            if ((ProgramMode == ProgramMode.Fachkraft && StateMachine.IsDeviceConnected == true && StateMachine.ParameterFile?.IsIOLinkDevice == true)
                || (ProgramMode == ProgramMode.Communication && StateMachine.IsDeviceConnected == true && StateMachine.ParameterFile?.IsIOLinkDevice == true))
            {
                CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += new EventHandler<EventArgs>(OnDataLoadingCompleted);
            }
            else if (parameterGroup != null)
            {
                // Reopens the matching group in the new mode, passing true for
                // afterExpertModeChange.
                OnParameterGroup(parameterGroup, true);
            }
            else
            {
                StateMachine.ProgramModeChanged -= new EventHandler<ProgrammModeChangedEventArgs>(OnProgramModeChanged);
                StateMachine.IOLinkDataOutputChanged -= new EventHandler<EventArgs>(IOLinkDataOutputChanged);
                StateMachine.IOLinkDataInputChanged -= new EventHandler<EventArgs>(IOLinkDataInputChanged);
                Request<DevicePage>();
            }

            // ProgramMode only reads through to StateMachine, so bindings learn about the change
            // only from this call.
            OnPropertyChanged(() => ProgramMode);
        }

        /// <summary>
        /// The five button-state properties read straight from StateMachine. This handler re-raises
        /// them so bound buttons follow new output data.
        /// </summary>
        private void IOLinkDataOutputChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => IsInitButtonActive);
            OnPropertyChanged(() => IsDisabledButtonActive);
            OnPropertyChanged(() => IsFaultButtonActive);
            OnPropertyChanged(() => IsHoldButtonActive);
            OnPropertyChanged(() => IsActiveButtonActive);
        }

        /// <summary>
        /// Same pattern for the control-bit properties when input data changes. The
        /// OnSetControlWord methods change that input data.
        /// </summary>
        private void IOLinkDataInputChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => IsControlBitRSet);
            OnPropertyChanged(() => IsControlBitMSet);
            OnPropertyChanged(() => IsControlBitHSet);
            OnPropertyChanged(() => IsControlBitDSet);
        }

        /// <summary>
        /// Unsubscribes the handlers added in RegisterEvents and Initialize, so a replaced page no
        /// longer answers a lost connection.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            StateMachine.IOLinkDeviceDisconnected -= IOLinkDeviceDisconnected;
            // Removing a freshly created delegate works because delegates for the same method and
            // target compare equal, so these lines detach the handlers that RegisterEvents added.
            StateMachine.ProgramModeChanged -= new EventHandler<ProgrammModeChangedEventArgs>(OnProgramModeChanged);
            StateMachine.IOLinkDataOutputChanged -= new EventHandler<EventArgs>(IOLinkDataOutputChanged);
            StateMachine.IOLinkDataInputChanged -= new EventHandler<EventArgs>(IOLinkDataInputChanged);
        }

        /// <summary>
        /// Binds each static command resource to its handler. Where a third argument is given it is
        /// the can-execute check. Most of these checks are StateMachine.IsDeviceConnected;
        /// OpenDetails and Acknowledge instead depend on the module type.
        /// </summary>
        private void RegisterCommands()
        {
            CommandHandler.Register(CloseDeviceCommand, Close);
            // The device model command drops any group selection and rebuilds the default content
            // page.
            CommandHandler.Register(DeviceModelCommand, () => { SetContentPage(); });
            // The generic registration needs a handler that takes only the group, which is why the
            // one-argument OnParameterGroup overload exists.
            CommandHandler.Register<ParameterGroupModel>(ParameterGroupCommand, OnParameterGroup);            
            CommandHandler.Register(SaveCommand, SaveParameterFile);
            CommandHandler.Register(SaveAsCsvCommand, SaveCsvFile);
            CommandHandler.Register(SaveAsCommand, () => { this.SaveAsParameterFile(); });
            CommandHandler.Register(SendParameterCommand, SendParameterValuesCommand, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(LoadParameterCommand, LoadParameterValues, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(OpenParameterFileCommand, OpenParameterFile);
            CommandHandler.Register(ResetCommand, ResetValve, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(OpenDetailsCommand, OpenDetails, () => { return DetailsExists; });
            CommandHandler.Register(AcknowledgeCommand, AcknowledgeError, () => { return ErrorAcknowledgePossible; });
            CommandHandler.Register(OszilloskopCommand, OnOszilloskop, () => { return StateMachine.IsDeviceConnected; });

            CommandHandler.Register(ControlWordDCommand, OnSetControlWordD, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(ControlWordHCommand, OnSetControlWordH, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(ControlWordMCommand, OnSetControlWordM, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(ControlWordRCommand, OnSetControlWordR, () => { return StateMachine.IsDeviceConnected; });

            // The command parameter carries the SystemCommandsEnum value. The can-execute check
            // ignores it and tests only the connection.
            CommandHandler.Register<SystemCommandsEnum>(SystemCommandCommand, OnSystemCommandCommand, (command) => { return StateMachine.IsDeviceConnected; });

            CommandHandler.Register(DynamicParameterCommand, OnSetDynamicParameter);
            CommandHandler.Register<bool>(DynamicParameterPreviewCommand, OnSetDynamicParameterPreviewCommand);
            CommandHandler.Register(SaveParameterCommand, SaveParameter, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(SaveSettingsCommand, OnSaveSettings, () => { return StateMachine.IsDeviceConnected; });

            CommandHandler.Register(EnableCommand, OnEnable, () => { return StateMachine.IsDeviceConnected; });
            CommandHandler.Register(DisableCommand, OnDisable, () => { return StateMachine.IsDeviceConnected; });

            CommandHandler.Register<RangeStringParameterModel>(RangeStringCommand, OnRangeString);
        }

        #region Commands

        /// <summary>
        /// Only clears the local preview flag. PreviewDynamicParameters still reads true while
        /// StateMachine.DynamicParameterUpdate is on.
        /// </summary>
        private void OnSetDynamicParameterPreviewCommand(bool value)
        {
            PreviewDynamicParameters = false;
        }

        /// <summary>
        /// Toggles live parameter updating in StateMachine. Both properties are raised because
        /// PreviewDynamicParameters ORs in the same StateMachine flag.
        /// </summary>
        private void OnSetDynamicParameter()
        {
            StateMachine.SwitchDynamicParameterUpdate();
            OnPropertyChanged(() => DynamicParameterUpdate);
            OnPropertyChanged(() => PreviewDynamicParameters);
        }

        /// <summary>
        /// Builds one confirmation overlay for the chosen system command. Each branch fills the
        /// texts and a yesAction that writes one byte through SendSystemCommand and then opens a
        /// follow-up overlay. The overlay is requested once, after the branch chain. topHeader and
        /// bottomHeader are never set by any branch and stay empty.
        /// </summary>
        private void OnSystemCommandCommand(SystemCommandsEnum systemCommandsEnum)
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            string title = string.Empty;
            string topHeader = string.Empty;
            string topText = string.Empty;
            string topIcon = string.Empty;
            string bottomHeader = string.Empty;
            string bottomText = string.Empty;
            string bottomIcon = string.Empty;
            string yesText = string.Empty;
            string noText = string.Empty;
            // Defaults to doing nothing, so an enum value without a branch still shows an overlay
            // with empty texts whose confirm button has no effect.
            Action yesAction = () => { };

            // The first three branches all write to index 0x0FA1 and differ only in the byte value
            // and the texts. On success, acknowledging the success overlay offers to download all
            // parameters again.
            if (systemCommandsEnum == SystemCommandsEnum.BackupRestoreStandardsettings)
            {
                title = translator.TranslateString("ResetCalibrationValuesTitle");
                topText = translator.TranslateString("ResetCalibrationValuesTopText");
                bottomText = translator.TranslateString("ResetCalibrationValuesBottomText");
                topIcon = "!";
                bottomIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    // Runs only when the user confirms. A false result means SendSystemCommand has
                    // already shown its error overlay, so nothing else happens here.
                    if (SendSystemCommand(0x0FA1, 0x04))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            OpenRedownloadParametersDialog();
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.BackupRestoreDefaultOperationSet)
            {
                title = translator.TranslateString("ResetParameterSetOperateTitle");
                topText = translator.TranslateString("ResetParameterSetOperateTopText");
                bottomText = translator.TranslateString("ResetParameterSetOperateBottomText");
                topIcon = "!";
                bottomIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0FA1, 0x03))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            OpenRedownloadParametersDialog();
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.BackupRestoreCustomerArea)
            {
                title = translator.TranslateString("ResetProductionSettingsTitle");
                topText = translator.TranslateString("ResetProductionSettingsTopText");
                bottomText = translator.TranslateString("ResetProductionSettingsBottomText");
                topIcon = "!";
                bottomIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0FA1, 0x02))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            OpenRedownloadParametersDialog();
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.RestoreCustomerArea)
            {
                // Writes 0x81 to index 0x0002. On success the full read starts in the background
                // without being awaited, and the success overlay appears at once. The page itself
                // reloads later, from OnDataLoadingCompleted.
                title = translator.TranslateString("ResetApplicationTitle");
                topText = translator.TranslateString("ResetApplicationTopText");
                topIcon = "!";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0002, 0x81))
                    {
                        ReadAllParameters();
                        OpenSuccessfulCommandOverlay();
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.LeaveSystemState)
            {
                // Writes 0x83 to index 0x0002. This leads to a second overlay with two outcomes:
                // the yes action reconnects by reading everything in Standard mode, and the no
                // action tears down the connection and returns to the main screen.
                title = translator.TranslateString("BackToBoxTitle");
                topText = translator.TranslateString("BackToBoxTopText");
                topIcon = "!";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0002, 0x83))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            RequestSystemFunctionOverlay(async () =>
                            {
                                // Resets the shown percentage to 0 before starting the indicator
                                // for the new read.
                                BusyIndicator.UpdatePercentage(0);
                                BusyIndicator.Start();
                                StateMachine.ProgramMode = ProgramMode.Standard;
                                // Subscribed before the read begins, so the completion reloads
                                // this page.
                                CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += new EventHandler<EventArgs>(OnDataLoadingCompleted);
                                await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync();
                            },
                            () =>
                            {
                                // The no path clears every parameter's difference flag,
                                // disconnects, and resets the connection fields on both
                                // StateMachine and the parameter file before emptying the file.
                                // Navigation runs through the main dispatcher.
                                foreach (ParameterModel parameter in StateMachine.ParameterFile.Parameters)
                                {
                                    parameter.HasDifferentValues = false;
                                }
                                CommunicationFacadeSwitcher.CommunicationFacade.Disconnect();
                                StateMachine.ProgramMode = ProgramMode.Standard;
                                StateMachine.IsDeviceConnected = false;
                                StateMachine.ConnectedDevice_HW_ID_Key = null;
                                StateMachine.ParameterFile.IsConnected = false;
                                StateMachine.ParameterFile.Clear();
                                BusyIndicator.InvokeOnMainDispatcher(() =>
                                {
                                    GoToMainScreen();
                                });
                            },
                            translator.TranslateString("BackToBoxRestartDeviceConnection"),
                            translator.TranslateString("BackToBoxCancelDeviceConnection"),
                            translator.TranslateString("BackToBoxTitle"),
                            translator.TranslateString("BackToBox2TopHeader"),
                            string.Empty,
                            "!",
                            string.Empty,
                            translator.TranslateString("BackToBox2BottomText"),
                            "i",
                            true);
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.ReadProductionSettings)
            {
                // Writes 0x01 to index 0x0FA1. The follow-up overlay passes null for both actions
                // and false for showNoButton, so it only shows information with an Ok button.
                title = translator.TranslateString("StoreProductionSettingsTitle");
                topText = translator.TranslateString("StoreProductionSettingsText");
                topIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0FA1, 0x01))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            RequestSystemFunctionOverlay(
                                null,
                                null,
                                translator.TranslateString("Ok"),
                                string.Empty,
                                translator.TranslateString("StoreProductionSettingsTitle"),
                                translator.TranslateString("StoreProductionSettings2TopHeader"),
                                translator.TranslateString("StoreProductionSettings2TopText"),
                                "i",
                                translator.TranslateString("StoreProductionSettings2BottomHeader"),
                                translator.TranslateString("StoreProductionSettings2BottomText"),
                                "i",
                                false);
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.CPURestart)
            {
                // Writes 0x06 to index 0x0FA1. On success, acknowledging switches to Standard mode
                // and reads all parameters after the 2000 ms wait. On failure a restart-specific
                // error overlay is requested.
                title = translator.TranslateString("RestartCPUTitle");
                topText = translator.TranslateString("RestartCPUText");
                topIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0FA1, 0x06))
                    {
                        // The async lambda becomes an async void Action, so the acknowledge
                        // returns at its first await while the read carries on.
                        OpenSuccessfulCommandOverlay(async () =>
                        {
                            BusyIndicator.Start();
                            BusyIndicator.UpdateInformation(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("LoadingParamters"));
                            StateMachine.ProgramMode = ProgramMode.Standard;
                            await ReadAllParametersAsync(true);
                        });
                    }
                    else
                    {
                        // On false, SendSystemCommand has already requested its driver error
                        // overlay, and this branch requests a second one with the restart texts.
                        RequestSystemFunctionOverlay(
                            null,
                            null,
                            translator.TranslateString("Ok"),
                            string.Empty,
                            translator.TranslateString("RestartCPUTitle"),
                            translator.TranslateString("RestartCPUErrorTopHeader"),
                            translator.TranslateString("RestartCPUErrorTopText"),
                            "!",
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            false);
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.UpdateCustomerArea)
            {
                // Writes 0x05 to index 0x2711, an index no other branch uses. On success an
                // Ok-only overlay with header and body text in both sections follows.
                title = translator.TranslateString("StoreCustomerProductionSettingsTitle");
                topText = translator.TranslateString("StoreCustomerProductionSettingsText");
                topIcon = "!";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x2711, 0x05))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            RequestSystemFunctionOverlay(
                                null,
                                null,
                                translator.TranslateString("Ok"),
                                string.Empty,
                                translator.TranslateString("StoreCustomerProductionSettingsTitle"),
                                translator.TranslateString("StoreCustomerProductionSettings2TopHeader"),
                                translator.TranslateString("StoreCustomerProductionSettings2TopText"),
                                "!",
                                translator.TranslateString("StoreCustomerProductionSettings2BottomHeader"),
                                translator.TranslateString("StoreCustomerProductionSettings2BottomText"),
                                "!",
                                false);
                        });
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.CalculateChecksum)
            {
                // Writes 0x01 to index 0x0055. Success offers the parameter redownload, while
                // failure adds an error overlay with checksum-specific texts.
                title = translator.TranslateString("CalculateChecksumTitle");
                topText = translator.TranslateString("CalculateChecksumText");
                topIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x0055, 0x01))
                    {
                        OpenSuccessfulCommandOverlay(() =>
                        {
                            OpenRedownloadParametersDialog();
                        });
                    }
                    else
                    {
                        RequestSystemFunctionOverlay(
                            null,
                            null,
                            translator.TranslateString("Ok"),
                            string.Empty,
                            translator.TranslateString("CalculateChecksumTitle"),
                            translator.TranslateString("CalculateChecksumErrorTopHeader"),
                            translator.TranslateString("CalculateChecksumErrorTopText"),
                            "!",
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            false);
                    }
                };
            }
            else if (systemCommandsEnum == SystemCommandsEnum.CalculateLinearization)
            {
                // Writes 0x01 to index 0x1361. Success shows only the plain success overlay with
                // no follow-up step; failure shows the linearization error overlay.
                title = translator.TranslateString("CalculateLinearizationTitle");
                topText = translator.TranslateString("CalculateLinearizationText");
                topIcon = "i";
                yesText = translator.TranslateString("Ok");
                noText = translator.TranslateString("Cancel");
                yesAction = () =>
                {
                    if (SendSystemCommand(0x1361, 0x01))
                    {
                        OpenSuccessfulCommandOverlay();
                    }
                    else
                    {
                        RequestSystemFunctionOverlay(
                            null,
                            null,
                            translator.TranslateString("Ok"),
                            string.Empty,
                            translator.TranslateString("CalculateLinearizationTitle"),
                            translator.TranslateString("CalculateLinearizationErrorTopHeader"),
                            translator.TranslateString("CalculateLinearizationErrorTopText"),
                            "!",
                            string.Empty,
                            string.Empty,
                            string.Empty,
                            false);
                    }
                };
            }
            // Shown for every enum value, with a null no action, so cancelling only closes the
            // overlay.
            RequestSystemFunctionOverlay(yesAction, null, yesText, noText, title, topHeader, topText, topIcon, bottomHeader, bottomText, bottomIcon, true);
        }

        /// <summary>
        /// Asks whether to read all parameters from the device again. Yes awaits
        /// ReadAllParametersAsync, which subscribes OnDataLoadingCompleted, so the page reloads
        /// when the read finishes. No does nothing.
        /// </summary>
        private void OpenRedownloadParametersDialog()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            RequestSystemFunctionOverlay(
                async () =>
                {
                    await ReadAllParametersAsync();
                },
                null,
                translator.TranslateString("Yes"),
                translator.TranslateString("No"),
                translator.TranslateString("DownloadParametersTitle"),
                translator.TranslateString("DownloadParametersTopHeader"),
                translator.TranslateString("DownloadParametersTopText"),
                "i",
                string.Empty,
                string.Empty,
                string.Empty,
                true);
        }
        /// <summary>
        /// Forwards the named values in the positional order SystemFunctionOverlay expects. The
        /// extra arguments (a no-op action, an empty string, false and a new
        /// SystemFunctionOverlayModel) are the same for every caller.
        /// </summary>
        private void RequestSystemFunctionOverlay(Action yesAction,
            Action noAction,
            string yesText,
            string noText,
            string title, string topHeader,
            string topText,
            string topIcon,
            string bottomHeader,
            string bottomText,
            string bottomIcon,
            bool showNoButton)
        {
            Request<SystemFunctionOverlay>(yesAction, noAction, new Action(() => { }), yesText, noText, string.Empty, title,
                topHeader, topText, topIcon, bottomHeader, bottomText, bottomIcon, showNoButton, false, new SystemFunctionOverlayModel());
        }

        /// <summary>
        /// Casts the active facade to IOLinkCommunicationFacade, so this throws
        /// InvalidCastException when the serial facade is active. It returns false after showing an
        /// error overlay with the driver error name. Only OK counts as success.
        /// </summary>
        private bool SendSystemCommand(int index, byte dec)
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            // The value is sent as a one-byte payload at the given index. The returned driver
            // error decides success.
            clsTMGIOLUSBIF20.eError returnValue = ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).WriteCommandWithReturn(index, new byte[] { dec });
            if (returnValue != clsTMGIOLUSBIF20.eError.OK)
            {
                string message = translator.TranslateString("IOLinkErrorOccured") + ": " + returnValue.ToString();
                Request<ConfirmationYesNoOverlay>(new Action(() => { }), null, null, translator.TranslateString("Ok"), string.Empty, string.Empty, translator.TranslateString("IOLinkError"), message, false, false, new ConfirmationYesNoOverlayModel());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Toggles bit 3 of byte 0 of the process input data. With no data yet it starts from four
        /// zero bytes. For example, byte 0 of 0x05 becomes 0x0D. The existing array is changed in
        /// place and then wrapped in a new port data object assigned to StateMachine.InputData.
        /// </summary>
        private void OnSetControlWordR()
        {
            byte[] inputDataArray;
            if (StateMachine.InputData == null || StateMachine.InputData.Data == null || StateMachine.InputData.Data.Length == 0)
            {
                inputDataArray = new byte[4];
            }
            else inputDataArray = StateMachine.InputData.Data;

            // SetBit takes the byte by ref, so the array element itself changes. IsBitSet reads
            // the old state so the bit is inverted.
            ByteTools.SetBit(ref inputDataArray[0], 3, !ByteTools.IsBitSet(inputDataArray[0], 3));
            clsTMGIOLUSBIF20.ClsPortProcessData newInputData = new clsTMGIOLUSBIF20.ClsPortProcessData();
            newInputData.Length = (byte)inputDataArray.Length;
            newInputData.Data = inputDataArray;
            StateMachine.InputData = newInputData;
        }

        /// <summary>
        /// Same toggle on bit 2 of byte 0. For example, 0x0D becomes 0x09, and 0x09 becomes 0x0D
        /// again.
        /// </summary>
        private void OnSetControlWordM()
        {
            byte[] inputDataArray;
            if (StateMachine.InputData == null || StateMachine.InputData.Data == null || StateMachine.InputData.Data.Length == 0)
            {
                inputDataArray = new byte[4];
            }
            else inputDataArray = StateMachine.InputData.Data;

            ByteTools.SetBit(ref inputDataArray[0], 2, !ByteTools.IsBitSet(inputDataArray[0], 2));
            clsTMGIOLUSBIF20.ClsPortProcessData newInputData = new clsTMGIOLUSBIF20.ClsPortProcessData();
            newInputData.Length = (byte)inputDataArray.Length;
            newInputData.Data = inputDataArray;
            StateMachine.InputData = newInputData;
        }

        /// <summary>
        /// Same toggle on bit 1 of byte 0. For example, 0x00 becomes 0x02.
        /// </summary>
        private void OnSetControlWordH()
        {
            byte[] inputDataArray;
            if (StateMachine.InputData == null || StateMachine.InputData.Data == null || StateMachine.InputData.Data.Length == 0)
            {
                inputDataArray = new byte[4];
            }
            else inputDataArray = StateMachine.InputData.Data;

            ByteTools.SetBit(ref inputDataArray[0], 1, !ByteTools.IsBitSet(inputDataArray[0], 1));
            clsTMGIOLUSBIF20.ClsPortProcessData newInputData = new clsTMGIOLUSBIF20.ClsPortProcessData();
            newInputData.Length = (byte)inputDataArray.Length;
            newInputData.Data = inputDataArray;
            StateMachine.InputData = newInputData;
        }

        /// <summary>
        /// Same toggle on bit 0 of byte 0. For example, 0x02 becomes 0x03. The Length field is
        /// always the array length, so four for freshly created data.
        /// </summary>
        private void OnSetControlWordD()
        {
            byte[] inputDataArray;
            if (StateMachine.InputData == null || StateMachine.InputData.Data == null || StateMachine.InputData.Data.Length == 0)
            {
                inputDataArray = new byte[4];
            }
            else inputDataArray = StateMachine.InputData.Data;

            ByteTools.SetBit(ref inputDataArray[0], 0, !ByteTools.IsBitSet(inputDataArray[0], 0));
            clsTMGIOLUSBIF20.ClsPortProcessData newInputData = new clsTMGIOLUSBIF20.ClsPortProcessData();
            newInputData.Length = (byte)inputDataArray.Length;
            newInputData.Data = inputDataArray;
            StateMachine.InputData = newInputData;
        }

        /// <summary>
        /// Header file name, set by SetHeader from the parameter file or a fixed placeholder.
        /// </summary>
        private string _fileName;
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
                OnPropertyChanged(() => FileName);
            }
        }

        /// <summary>
        /// Header item number. SetHeader chooses which parameter it comes from, based on the device
        /// kind.
        /// </summary>
        private string _itemNumber;
        public string ItemNumber
        {
            get
            {
                return _itemNumber;
            }
            set
            {
                _itemNumber = value;
                OnPropertyChanged(() => ItemNumber);
            }
        }

        /// <summary>
        /// Header module type. Its setter also raises ModuleTypeAsString, because that text is
        /// derived from it.
        /// </summary>
        private ModuleType? _moduleType;
        public ModuleType? ModuleType
        {
            get
            {
                return _moduleType;
            }
            set
            {
                _moduleType = value;
                OnPropertyChanged(() => ModuleType);
                OnPropertyChanged(() => ModuleTypeAsString);
            }
        }

        /// <summary>
        /// Formats the module type for display. The value of the parameter named "A2" is passed as
        /// a nullable int, which is null when that parameter is missing, together with the device
        /// code. When DeviceCode is null, DeviceId as text is used instead. Returns null when no
        /// module type is set.
        /// </summary>
        public string ModuleTypeAsString
        {
            get
            {
                if (ModuleType == null)
                {
                    return null;
                }

                ParameterModel parameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2");

                return ModuleType.ToCorrectedString(parameter?.DataValue.ToNullableInt(), StateMachine.ParameterFile.DeviceCode
                        ?? StateMachine.ParameterFile.DeviceId.ToString());
            }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            get
            {
                return _firmwareVersion;
            }
            set
            {
                _firmwareVersion = value;
                OnPropertyChanged(() => FirmwareVersion);
            }
        }

        /// <summary>
        /// Name of the group of the first parameter whose group has the ProzesswerteOszilloskop
        /// control type, or null when there is none. The filter only passes parameters with a
        /// group, so ParameterGroup.Name is reached only when a group exists.
        /// </summary>
        public string OpenIOLinkErrorDetailsName
        {
            get
            {
                var name = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType == ControlType.ProzesswerteOszilloskop).FirstOrDefault()?.ParameterGroup.Name;
                return name;
            }
        }

        /// <summary>
        /// Reads through to StateMachine. OnProgramModeChanged raises it after a mode switch.
        /// </summary>
        public ProgramMode ProgramMode => StateMachine.ProgramMode;

        /// <summary>
        /// The page shown in the content area. Only RequestFunctionPage assigns it.
        /// </summary>
        private IScreenViewModel _contentFunction;
        public IScreenViewModel ContentFunction
        {
            get { return _contentFunction; }
            private set
            {
                _contentFunction = value;
                OnPropertyChanged(() => ContentFunction);
            }
        }

        /// <summary>
        /// Passes straight to the active facade, whether serial or IO-Link. The can-execute check
        /// requires a connection.
        /// </summary>
        private void OnDisable()
        {
            CommunicationFacadeSwitcher.CommunicationFacade.Disable();
        }

        private void OnEnable()
        {
            CommunicationFacadeSwitcher.CommunicationFacade.Enable();
        }

        /// <summary>
        /// Opens the range selection overlay with SetLastCondion as its callback. The NamedValue
        /// property names are computed from expressions rather than written as literals, so
        /// renaming those members keeps the overlay arguments in step.
        /// </summary>
        private void OnRangeString(RangeStringParameterModel model)
        {
            Request<RangeStringParameterOverlay>(new Action<RangeStringParameterModel, NamedValue<string>>(SetLastCondion),
                                                                model,
                                                                model.Range,
                                                                LanriRen.QUALARO.Shared.LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.Value),
                                                                LanriRen.QUALARO.Shared.LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.Name),
                                                                LanriRen.QUALARO.Shared.LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.AdditionalText));
        }

        /// <summary>
        /// Applies the value chosen in the range overlay and lets ParameterFacade override defaults
        /// that depend on it. It then rebuilds the model and reopens the last group, so the list
        /// shows the new values. If that group no longer exists, a DevicePage is requested.
        /// </summary>
        private void SetLastCondion(RangeStringParameterModel model, NamedValue<string> value)
        {
            model.Value = value;
            ParameterFacade.OverrideDefaultParameters(model, StateMachine);

            OnPropertyChanged(() => ParameterState);
            OnPropertyChanged(() => ParameterStateText);

            StateMachine.RefreshScreenModel(Model);
            // The ID is tried first because several groups can share a control type. The control
            // type is the fallback when the rebuilt model has a new ID.
            ParameterGroupModel parameterGroup = Model.ParameterGroups.FirstOrDefault(x => x.ID == _lastParameterGroupId);
            if (parameterGroup == null)
            {
                parameterGroup = Model.ParameterGroups.FirstOrDefault(x => x.ControlType == _lastControlType);
            }
            if (parameterGroup != null)
            {
                OnParameterGroup(parameterGroup);
            }
            else Request<DevicePage>();
        }

        /// <summary>
        /// Copies each setting value into the file parameter with the same ID, skipping settings
        /// that have no match. Only those IDs are sent to the valve. Afterwards the model is
        /// rebuilt and the default content page shown.
        /// </summary>
        private void OnSaveSettings()
        {
            foreach (ParameterModel parameter in Model.SettingParamter)
            {
                ParameterModel paramterToSave = StateMachine.ParameterFile.Parameters.Where(x => x.ID == parameter.ID).FirstOrDefault();

                if (paramterToSave != null)
                {
                    paramterToSave.Value = parameter.Value;
                }
            }

            CommunicationFacadeSwitcher.CommunicationFacade.SendParamterFilesToValve(Model.SettingParamter.Select(x => x.ID).ToList());

            StateMachine.RefreshScreenModel(Model);
            SetContentPage();
        }

        /// <summary>
        /// When the file differs from the device (Red), the user is asked first. Yes sends all
        /// values and then opens the oscilloscope settings; No opens nothing.
        /// </summary>
        private void OnOszilloskop()
        {
            if (ParameterState == ParameterStateEnum.Red)
            {
                ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                Request<ConfirmationYesNoOverlay>(new Action(() =>
                {
                    // isOpenOscilloscopeSettings true stops the send from reloading the group or
                    // page right before the oscilloscope settings open.
                    SendParameterValuesToValve(isOpenOscilloscopeSettings: true);
                    OpenOscilloscopeSettings();
                }), new Action(() => { }), translator.TranslateString("SendParameter"));
            }
            else OpenOscilloscopeSettings();
        }

        private void OpenOscilloscopeSettings()
        {
            Request<OscilloscopeSettings>();
        }

        /// <summary>
        /// IO-Link devices show the oscilloscope parameter group inside this page, or nothing if
        /// the file has no such group. Other devices get the ErrorDetails content page.
        /// </summary>
        private void OpenDetails()
        {
            if (StateMachine.ParameterFile.IsIOLinkDevice)
            {
                var parameterGroup = StateMachine.ParameterFile.Parameters
                    .Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType == ControlType.ProzesswerteOszilloskop).Select(x => x.ParameterGroup).FirstOrDefault();

                if (parameterGroup != null)
                {
                    OnParameterGroup(parameterGroup);
                }
            }
            else
            {
                RequestFunctionPage<ErrorDetails>();
            }
        }

        private void AcknowledgeError()
        {
            CommunicationFacadeSwitcher.CommunicationFacade.ErrorAcknowledgment();
        }

        /// <summary>
        /// Lets the user pick a parameter file, reads it and fills it from the catalogue. It then
        /// decides whether the file may replace the open one. Checks apply only while a device is
        /// connected; offline, every readable file goes straight to OpenParamaterFileDialog. Each
        /// branch ends in loading, a confirm-to-load overlay, or a rejection overlay.
        /// </summary>
        private void OpenParameterFile()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.InitialDirectory = DevicePageFacade.GetSavePath().FullName;
            openFileDialog.Multiselect = false;
            openFileDialog.DefaultExt = ".pxd|.pxdx";
            openFileDialog.Filter = "PxD|*.pxd;*.pxdx";
            openFileDialog.Title = "Select parameter file";

            // A cancelled dialog or an empty name ends the method without any message.
            if (openFileDialog.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
            {
                var candidateParameterFile = StateMachine.ReadParameterFileContents(openFileDialog.FileName);
                var fileInfo = new FileInfo(openFileDialog.FileName);

                // A null result counts as a missing file: an error overlay is shown and the path
                // is removed from the recent file list.
                if (candidateParameterFile == null)
                {
                    var translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                    Request<ConfirmationYesNoOverlay>(new Action(() => { }), null, null, translator.TranslateString("Ok"), string.Empty, string.Empty,
                                            translator.TranslateString("FileDoesNotExistTitle"), translator.TranslateString("FileDoesNotExist"), false, false, new ConfirmationYesNoOverlayModel());
                    DevicePageFacade.RemoveRecentParameterFiles(openFileDialog.FileName);
                    return;
                }

                // As on the start page, the read file gets its parameters from the catalogue.
                StateMachine.FillParametersByDB(candidateParameterFile, candidateParameterFile.FileDataParameter, candidateParameterFile.DeviceCode, candidateParameterFile.Firmware, StateMachine.IsDeviceConnected);

                // The check is not-true rather than false, so a missing parameter file is treated
                // the same as an unconnected one.
                if (StateMachine.ParameterFile?.IsConnected != true)
                {
                    OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                }
                else
                {
                    // IO-Link in Fachkraft mode never rejects. An identical device id and firmware
                    // version load at once; anything else shows both ids and versions, and Ok
                    // loads anyway.
                    if (StateMachine.ParameterFile.IsIOLinkDevice && StateMachine.ProgramMode == ProgramMode.Fachkraft)
                    {
                        var deviceIdName = DeviceIdFacade.GetDeviceIdGroupName(StateMachine.ParameterFile?.DeviceId);
                        var newDeviceIdName = DeviceIdFacade.GetDeviceIdGroupName(candidateParameterFile.DeviceId);

                        if (StateMachine.ParameterFile?.DeviceId == candidateParameterFile?.DeviceId
                            && StateMachine.ParameterFile?.Firmware?.Version == candidateParameterFile?.Firmware?.Version)
                        {
                            OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                            return;
                        }

                        // The format arguments are, in order: the current group name, device id
                        // and firmware, then the same three for the candidate file.
                        Request<ConfirmationYesNoOverlay>(new Action(() => { OpenParamaterFileDialog(candidateParameterFile, fileInfo); }),
                                                          new Action(() => { }),
                                                          null,
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Ok"),
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Cancel"),
                                                          string.Empty,
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("IOLinkDeviceDifferencesTitle"),
                                                          String.Format(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("IOLinkDeviceDifferencesText"),
                                                                        deviceIdName,
                                                                        StateMachine.ParameterFile?.DeviceId,
                                                                        StateMachine.ParameterFile?.Firmware?.Version?.ToString(),
                                                                        newDeviceIdName,
                                                                        candidateParameterFile?.DeviceId,
                                                                        candidateParameterFile?.Firmware?.Version?.ToString()),
                                                          true,
                                                          false,
                                                          new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile });
                        return;
                    }
                    else if ((!StateMachine.ParameterFile.IsIOLinkDevice && StateMachine.ParameterFile?.DeviceCode != candidateParameterFile?.DeviceCode)
                        || (StateMachine.ParameterFile.IsIOLinkDevice && !DeviceIdFacade.DeviceIdsAreCompatible(StateMachine.ParameterFile?.DeviceId, candidateParameterFile?.DeviceId))
                        || StateMachine.ParameterFile?.IsIOLinkDevice != candidateParameterFile?.IsIOLinkDevice)
                    {
                        Request<ConfirmationYesNoOverlay>(new Action(() => { }),
                                                          null,
                                                          null,
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Ok"),
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Cancel"),
                                                          string.Empty,
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ModuleIsDifferentTitle"),
                                                          LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ModuleIsDifferentReject"), false,
                                                          false,
                                                          new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile });
                        return;
                    }
                    // Compatible but different IO-Link ids still need confirmation. A null id is
                    // printed as 0.
                    if (StateMachine.ParameterFile.IsIOLinkDevice)
                    {
                        if (StateMachine.ParameterFile?.DeviceId != candidateParameterFile?.DeviceId && DeviceIdFacade.DeviceIdsAreCompatible(StateMachine.ParameterFile?.DeviceId, candidateParameterFile?.DeviceId))
                        {
                            Request<ConfirmationYesNoOverlay>(new Action(() => { OpenParamaterFileDialog(candidateParameterFile, fileInfo); }),
                                                              null,
                                                              null,
                                                              LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("LoadAnyways"),
                                                              LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Cancel"),
                                                              string.Empty,
                                                              LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("DeviceIdIsDifferentTitle"),
                                                              String.Format(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("DeviceIdIsDifferentReject"),
                                                              (StateMachine.ParameterFile?.DeviceId ?? 0).ToString(),
                                                              (candidateParameterFile?.DeviceId ?? 0).ToString()),
                                                              true,
                                                              false,
                                                              new ConfirmationYesNoOverlayModel() { ParameterFile = candidateParameterFile });
                            return;
                        }
                    }

                    // Either file may have no firmware; it then counts as a version of its own.
                    if (StateMachine.ParameterFile.Firmware?.Version != candidateParameterFile.Firmware?.Version)
                    {
                        // An IO-Link candidate gets here only when the open file is IO-Link too
                        // and the mode is not Fachkraft, so the prompt covers serial files and
                        // Communication mode. Other modes load an IO-Link file with different
                        // firmware without asking.
                        if (!candidateParameterFile.IsIOLinkDevice || StateMachine.ProgramMode == ProgramMode.Fachkraft || StateMachine.ProgramMode == ProgramMode.Communication)
                        {
                            Request<ConfirmationYesNoOverlay>(new Action(() => { OpenParamaterFileDialog(candidateParameterFile, fileInfo); }), null, null,
                                                                 LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("LoadAnyways"),
                                                                 LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Cancel"),
                                                                 string.Empty,
                                                                 LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("FirmwareIsDifferentTitle"),
                                                                 string.Format(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("FirmwareIsDifferentReject"), StateMachine.ParameterFile.Firmware?.Version?.ToString(), candidateParameterFile.Firmware?.Version?.ToString()),
                                                                 true, false, new ConfirmationYesNoOverlayModel { ParameterFile = candidateParameterFile });
                            return;
                        }
                        else OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                    }
                    else
                    {
                        OpenParamaterFileDialog(candidateParameterFile, fileInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Works out which content tabs the candidate file offers against the open file. With zero
        /// or one entry the data loads directly; with more, LoadParameterfileOverlay lets the user
        /// choose and then loads through the same LoadParameterFileData callback.
        /// </summary>
        private void OpenParamaterFileDialog(ParameterFile candidateParameterFile, FileInfo parameterFileInfo)
        {
            var tabSettings = LoadParameterfileOverlay.GetParameterFileContents(candidateParameterFile, StateMachine.ParameterFile);

            if (tabSettings.Count <= 1)
            {
                LoadParameterFileData(tabSettings, candidateParameterFile, parameterFileInfo);
            }
            else
            {
                Request<LoadParameterfileOverlay>(new Action<List<LoadParameterFileSettings>>((data) => LoadParameterFileData(data, candidateParameterFile, parameterFileInfo)), candidateParameterFile, StateMachine.ParameterFile, tabSettings, StateMachine.ProgramMode);
            }
        }

        /// <summary>
        /// After loading, the model is rebuilt and the communication type properties are raised,
        /// since an opened file can switch between serial and IO-Link. The current group is
        /// looked up again in the rebuilt model, first by ID, then by control type, and reopened
        /// if it still exists.
        /// </summary>
        private void LoadParameterFileData(List<LoadParameterFileSettings> data, ParameterFile candidateParameterFile, FileInfo parameterFileInfo)
        {
            StateMachine.LoadParameterFile(data, candidateParameterFile, true, parameterFileInfo);
            StateMachine.RefreshScreenModel(Model);
            SetHeader();
            OnPropertyChanged(() => IsSerialCommunication);
            OnPropertyChanged(() => IsIOLinkCommunication);

            // With no selected group, for example while a device view is shown, the lookup is
            // skipped and the default content page is rebuilt.
            ParameterGroupModel parameterGroup = SelectedParameterGroup == null ? null
                : Model.ParameterGroups.FirstOrDefault(x => x.ID == _lastParameterGroupId) ?? Model.ParameterGroups.FirstOrDefault(x => x.ControlType == _lastControlType);
            if (parameterGroup != null)
            {
                OnParameterGroup(parameterGroup);
            }
            else
            {
                SetContentPage();
            }
        }


        /// <summary>
        /// Handles a finished read. It unsubscribes first, so each subscription serves one
        /// completion, then rebuilds the model. The new DevicePage is requested through the main
        /// dispatcher.
        /// </summary>
        private void OnDataLoadingCompleted(object sender, EventArgs args)
        {
            CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted -= new EventHandler<EventArgs>(OnDataLoadingCompleted);
            StateMachine.RefreshScreenModel(Model);

            BusyIndicator.InvokeOnMainDispatcher(() => { Request<DevicePage>(); });
        }

        /// <summary>
        /// Shows the success confirmation. With no action the Ok button runs a no-op; otherwise it
        /// runs ackAction, which several system commands use to chain their next step.
        /// </summary>
        public void OpenSuccessfulCommandOverlay(Action ackAction = null)
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            if (ackAction == null)
            {
                Request<ConfirmationYesNoOverlay>(new Action(() => { }), null, null, translator.TranslateString("Ok"), string.Empty, string.Empty,
                                            translator.TranslateString("SuccessfulCommandTitle"), translator.TranslateString("SuccessfulCommand"), false, false, new ConfirmationYesNoOverlayModel());
            }
            else
            {
                Request<ConfirmationYesNoOverlay>(ackAction, null, null, translator.TranslateString("Ok"), string.Empty, string.Empty,
                                                translator.TranslateString("SuccessfulCommandTitle"), translator.TranslateString("SuccessfulCommand"), false, false, new ConfirmationYesNoOverlayModel());
            }
        }

        /// <summary>
        /// A connected IO-Link device takes the RestoreCustomerArea system-command path. A serial
        /// device asks first, then starts the busy indicator, subscribes the reload and calls
        /// ResetVentil. The success overlay appears right after that call, before loading has
        /// completed.
        /// </summary>
        private void ResetValve()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            if (StateMachine.IsDeviceConnected == true)
            {
                if (StateMachine.ParameterFile.IsIOLinkDevice == true)
                {
                    OnSystemCommandCommand(SystemCommandsEnum.RestoreCustomerArea);
                    return;
                }

                Request<ConfirmationYesNoOverlay>(new Action(() =>
                {
                    BusyIndicator.Start();
                    CommunicationFacadeSwitcher.CommunicationFacade.DataLoadingCompleted += new EventHandler<EventArgs>(OnDataLoadingCompleted);
                    CommunicationFacadeSwitcher.CommunicationFacade.ResetVentil();
                    OpenSuccessfulCommandOverlay();
                }), null, null, translator.TranslateString("ConfirmResetValve"), translator.TranslateString("Cancel"),
                                    string.Empty, translator.TranslateString("ResetValveQuestionTitle"), translator.TranslateString("ResetValveQuestion"),
                                    true, false, new ConfirmationYesNoOverlayModel());
            }
            else
            {
                // When offline, ResetValve itself is passed as the overlay's third action.
                Request<ConfirmationYesNoOverlay>(null, null, new Action(ResetValve),
                                        translator.TranslateString("Ok"), string.Empty, string.Empty,
                                        translator.TranslateString("ResetValveNotOnlineTitle"), translator.TranslateString("ResetValveNotOnline"), false, false, new ConfirmationYesNoOverlayModel());

            }
        }

        /// <summary>
        /// Resets the content area to its default page. The highlight and the remembered group are
        /// cleared even when the file has no module and nothing else happens. Fachkraft mode gets a
        /// parameter list; every other mode gets a device view chosen by module type.
        /// </summary>
        private void SetContentPage()
        {
            SetPrameterGroupListHighlight(null);
            _lastControlType = null;
            _lastParameterGroupId = null;

            if (StateMachine.ParameterFile.Module == null) return;

            this.SelectedParameterGroup = null;
            if (ProgramMode == ProgramMode.Fachkraft)
            {
                ObservableCollection<ParameterModel> parameters = new ObservableCollection<ParameterModel>();
                // The Fachkraft list holds every parameter except those in the oscilloscope group,
                // including parameters without a group. Clones are passed instead of the file's
                // own parameter objects.
                foreach (ParameterModel parameter in StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup == null || x.ParameterGroup.ControlType != ControlType.ProzesswerteOszilloskop))
                {
                    parameters.Add((ParameterModel)parameter.Clone());
                }

                RequestFunctionPage<ParameterGroupViewModel>(parameters, new Action<ControlType>(ChangeViewFunc));
            }
            else if (StateMachine.ParameterFile.IsIOLinkDevice == true)
            {
                // In IO-Link mode only D1FP and DFP02 get IO-Link-specific views; the other types
                // share the serial view models. A module type without a case leaves
                // ContentFunction unchanged.
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case Shared.Enums.ModuleType.D1FP:
                        RequestFunctionPage<IOLinkD1FPDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFP02:
                        RequestFunctionPage<IOLinkDFPDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFPD:
                        RequestFunctionPage<DFPDDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DW00:
                        RequestFunctionPage<DW00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PCD00:
                        RequestFunctionPage<PCD00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PID00:
                        RequestFunctionPage<PID00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PWDXX:
                        RequestFunctionPage<PWDXXDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PZD00:
                        RequestFunctionPage<PZD00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.ECD:
                        RequestFunctionPage<ECDDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFCD:
                        RequestFunctionPage<DFCDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                var moduleType = StateMachine.ParameterFile.Module.ModuleType;
                switch (moduleType)
                {
                    case Shared.Enums.ModuleType.D1FP:
                        RequestFunctionPage<D1FPDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFP02:
                        RequestFunctionPage<DFPDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFPD:
                        RequestFunctionPage<DFPDDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DW00:
                        RequestFunctionPage<DW00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PCD00:
                        RequestFunctionPage<PCD00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PID00:
                        RequestFunctionPage<PID00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PWDXX:
                        RequestFunctionPage<PWDXXDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.PZD00:
                        RequestFunctionPage<PZD00DeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.ECD:
                        RequestFunctionPage<ECDDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    case Shared.Enums.ModuleType.DFCD:
                        RequestFunctionPage<DFCDeviceViewModel>(new Action<ControlType>(ChangeViewFunc), false);
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region SaveAndLoad

        /// <summary>
        /// Saves under a name picked in a dialog. A file without a name first gets a default name
        /// in the facade's save directory. On Ok the file name is replaced and the file saved. A
        /// cancelled dialog clears _isClosing, which ends a running close chain. A DevicePage is
        /// requested on every path.
        /// </summary>
        public void SaveAsParameterFile()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            if (StateMachine.ParameterFile.Filename == null)
            {
                StateMachine.ParameterFile.Filename = new FileInfo(DevicePageFacade.GetSavePath()?.ToString() + "\\Neue Datei.pxdx");
            }

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "GalraVia|*.pxdx";
            saveFileDialog.Title = translator.TranslateString("SaveFileDialogTitle");
            saveFileDialog.InitialDirectory = StateMachine.ParameterFile.Filename.Directory.ToString();
            saveFileDialog.FileName = StateMachine.ParameterFile.Filename.Name;

            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != string.Empty)
            {
                StateMachine.ParameterFile.Filename = new FileInfo(saveFileDialog.FileName);
                DevicePageFacade.SaveParameterFile(StateMachine.ParameterFile, StateMachine.IsDeviceConnected, StateMachine.ProgramMode, StateMachine.CustomerAreaId.GetValueOrDefault());

                // During close a completed Save As goes to the main screen, which also clears
                // _isClosing.
                if (_isClosing)
                {
                    GoToMainScreen();
                }
            }
            else _isClosing = false;

            Request<DevicePage>();
        }

        /// <summary>
        /// Offers OscilloscopeData.csv in the oscilloscope save directory as the default target.
        /// Only a confirmed dialog writes the data of the current OscilloscopeSettingsModel.
        /// </summary>
        private void SaveCsvFile()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            FileInfo savePath = new FileInfo(OscilloscopeSettingsFacade.GetSavePath()?.ToString() + "\\OscilloscopeData.csv");

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV-Datei|*.csv";
            saveFileDialog.Title = translator.TranslateString("SaveOscilloscopePathDialogTitle");
            saveFileDialog.InitialDirectory = savePath.Directory.ToString();
            saveFileDialog.FileName = savePath.Name;

            if (saveFileDialog.ShowDialog() == DialogResult.OK && saveFileDialog.FileName != string.Empty)
            {
                OscilloscopeSettingsFacade.SaveOscilloscopeData(StateMachine.GetScreenModel<OscilloscopeSettingsModel>(), saveFileDialog.FileName);
            }

        }

        /// <summary>
        /// A loaded file is saved under its existing name; otherwise Save As runs.
        /// SaveAsParameterFile clears _isClosing both on cancel and, during close, after going to
        /// the main screen, so in those cases this method requests a DevicePage rather than
        /// continuing to SaveParameter.
        /// </summary>
        public void SaveParameterFile()
        {
            if (StateMachine.ParameterFile.IsLoaded)
            {
                DevicePageFacade.SaveParameterFile(StateMachine.ParameterFile, StateMachine.IsDeviceConnected, StateMachine.ProgramMode, StateMachine.CustomerAreaId.GetValueOrDefault());
            }
            else SaveAsParameterFile();

            if (_isClosing)
            {
                SaveParameter();
            }
            else Request<DevicePage>();
        }


        /// <summary>
        /// Navigates to the main screen and clears _isClosing, which ends the close chain.
        /// </summary>
        public void GoToMainScreen()
        {
            RequestLast<MainScreenViewModel>();
            _isClosing = false;
        }
        /// <summary>
        /// Starts the close chain. A connected device first goes through SendParameterValues with a
        /// dialog, then on to SaveCheckParameterFile or SaveParameter. An offline one starts at
        /// SaveCheckParameterFile. The disconnect handler is removed first, so a lost connection
        /// during the chain no longer opens its overlay.
        /// </summary>
        public void Close()
        {
            _isClosing = true;
            if (StateMachine != null)
            {
                StateMachine.IOLinkDeviceDisconnected -= IOLinkDeviceDisconnected;
            }

            if (StateMachine.IsDeviceConnected)
            {
                SendParameterValues(true);
            }
            else
            {
                SaveCheckParameterFile();
            }
        }

        /// <summary>
        /// Shows the lost-connection overlay. Ok closes the page, requests the main screen and sets
        /// Standard mode. The no action only sets Standard mode. Disconnect runs right away, before
        /// the user answers, and the handler is removed so later disconnect events no longer reach
        /// this page.
        /// </summary>
        private void IOLinkDeviceDisconnected(object sender, EventArgs e)
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            Request<ConfirmationYesNoOverlay>(new Action(() => { Close(); Request<MainScreenViewModel>(); StateMachine.ProgramMode = ProgramMode.Standard; }),
                                              new Action(() => { StateMachine.ProgramMode = ProgramMode.Standard; }),
                                              null,
                                              translator.TranslateString("Ok"),
                                              string.Empty,
                                              string.Empty,
                                              translator.TranslateString("IOLinkDeviceLostConnectionHeader"),
                                              translator.TranslateString("IOLinkDeviceLostConnection"),
                                              false,
                                              false,
                                              new ConfirmationYesNoOverlayModel());

            if (StateMachine != null)
            {
                CommunicationFacadeSwitcher.CommunicationFacade.Disconnect();
                StateMachine.IOLinkDeviceDisconnected -= IOLinkDeviceDisconnected;
            }

        }

        /// <summary>
        /// Starts the background read and shows the success overlay at once. The page reloads when
        /// loading completes.
        /// </summary>
        private void LoadParameters()
        {
            ReadAllParameters();
            OpenSuccessfulCommandOverlay();
        }

        /// <summary>
        /// Asks before reading all values back from the device. Only LoadParameters, run on
        /// confirm, starts the read.
        /// </summary>
        private void LoadParameterValues()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            Request<ConfirmationYesNoOverlay>(new Action(LoadParameters),
                                             new Action(() => { }),
                                             null, translator.TranslateString("LoadParameters"),
                                             translator.TranslateString("Cancel"),
                                             string.Empty,
                                             translator.TranslateString("ResetParameterValuesTitle"),
                                             translator.TranslateString("ResetParameterValues"),
                                             true,
                                             false,
                                             new ConfirmationYesNoOverlayModel());
        }


        private void SendParameterValuesCommand()
        {
            SendParameterValues(false);
        }

        /// <summary>
        /// With differences from the valve and withDialog set (used by Close), the user chooses
        /// between sending and, while closing, going on to the file save check. Without the dialog
        /// the values are sent at once. With no differences, only an info overlay is shown, or
        /// during close SaveParameter follows.
        /// </summary>
        private void SendParameterValues(bool withDialog)
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            if (StateMachine.ParameterFile.HasParametersDifferentFromValve)
            {
                if (withDialog == true)
                {
                    Request<ConfirmationYesNoOverlay>(new Action(SendParameterValuesToValve),
                                                  _isClosing ? new Action(() => { SaveCheckParameterFile(); }) : null,
                                                  null,
                                                  translator.TranslateString("SendParameters"),
                                                  translator.TranslateString("Cancel"),
                                                  string.Empty,
                                                  translator.TranslateString("ParameterDifferFromValveTitle"),
                                                  translator.TranslateString("ParameterDifferFromValve"),
                                                  true,
                                                  false,
                                                  new ConfirmationYesNoOverlayModel());
                    return;
                }
                SendParameterValuesToValve();
            }
            else
            {
                if (!_isClosing)
                {
                    Request<ConfirmationYesNoOverlay>(null,
                                                      null,
                                                      new Action(() => { }),
                                                      translator.TranslateString("Ok"),
                                                      string.Empty,
                                                      string.Empty,
                                                      translator.TranslateString("ParameterDifferNotFromValveTitle"),
                                                      translator.TranslateString("ParameterDifferNotFromValve"),
                                                      false,
                                                      false,
                                                      new ConfirmationYesNoOverlayModel());

                    return;
                }
                SaveParameter();
            }
        }

        private void SendParameterValuesToValve()
        {
            SendParameterValuesToValve(isOpenOscilloscopeSettings: false);
        }

        /// <summary>
        /// After sending, the model is rebuilt and the last group or the whole page is reloaded.
        /// This is skipped when the oscilloscope is about to open. While closing it goes on to
        /// SaveParameter instead.
        /// </summary>
        private void SendParameterValuesToValve(bool isOpenOscilloscopeSettings)
        {
            // Sends the whole file, whereas OnSaveSettings passes a list of IDs to send only
            // those.
            CommunicationFacadeSwitcher.CommunicationFacade.SendParamterFilesToValve();

            if (!_isClosing && !isOpenOscilloscopeSettings && Model != null)
            {
                StateMachine.RefreshScreenModel(Model);

                ParameterGroupModel parameterGroup = Model.ParameterGroups.FirstOrDefault(x => x.ID == _lastParameterGroupId);
                if (parameterGroup == null)
                {
                    parameterGroup = Model.ParameterGroups.FirstOrDefault(x => x.ControlType == _lastControlType);
                }

                if (parameterGroup != null)
                {
                    OnParameterGroup(parameterGroup);
                }
                else Request<DevicePage>();
            }
            else if (_isClosing)
            {
                SaveParameter();
            }
        }

        /// <summary>
        /// A pending save to valve is offered only for serial devices; IO-Link devices skip that
        /// step. During close the cancel action goes to the main screen. When nothing is pending,
        /// an info overlay appears, or during close the main screen follows directly.
        /// </summary>
        private void SaveParameter()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            if (StateMachine.ParameterFile.HasSaveToValve && !StateMachine.ParameterFile.IsIOLinkDevice)
            {
                Request<ConfirmationYesNoOverlay>(new Action(SaveParameterToValve),
                                                  _isClosing ? new Action(GoToMainScreen) : null,
                                                  null,
                                                  translator.TranslateString("SaveParameters"),
                                                  translator.TranslateString("Cancel"),
                                                  string.Empty,
                                                  translator.TranslateString("ParameterSaveToValveTitle"),
                                                  translator.TranslateString("ParameterSaveToValve"),
                                                  true,
                                                  false,
                                                  new ConfirmationYesNoOverlayModel());
            }
            else
            {
                if (!_isClosing)
                {
                    Request<ConfirmationYesNoOverlay>(null,
                                                      null,
                                                      new Action(() => { }),
                                                      translator.TranslateString("Ok"),
                                                      string.Empty,
                                                      string.Empty,
                                                      translator.TranslateString("ParameterSave"),
                                                      translator.TranslateString("ParameterDifferNotFromValve"),
                                                      false,
                                                      false,
                                                      new ConfirmationYesNoOverlayModel());
                    return;
                }
                GoToMainScreen();
            }
        }

        /// <summary>
        /// Stores the sent values on the valve and re-raises the state, which can turn Yellow into
        /// Green. It then ends the close chain or confirms success.
        /// </summary>
        private void SaveParameterToValve()
        {
            CommunicationFacadeSwitcher.CommunicationFacade.SaveParamterToValve();

            OnPropertyChanged(() => ParameterState);
            OnPropertyChanged(() => ParameterStateText);

            if (_isClosing)
            {
                GoToMainScreen();
            }
            else
            {
                OpenSuccessfulCommandOverlay();
            }
        }

        /// <summary>
        /// Prompts only when the file is loaded and IsDirty reports changes for the current mode
        /// and customer area. A customer area of null counts as the default value. Saving goes
        /// through SaveParameterFile, and declining during close goes to SaveParameter. A file
        /// never loaded is never prompted for here.
        /// </summary>
        private void SaveCheckParameterFile()
        {
            ITranslationEngine translator = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            if (StateMachine.ParameterFile.IsLoaded && StateMachine.ParameterFile.IsDirty(StateMachine.ProgramMode, StateMachine.CustomerAreaId.GetValueOrDefault()))
            {
                Request<ConfirmationYesNoOverlay>(new Action(SaveParameterFile),
                                              _isClosing ? new Action(SaveParameter) : null,
                                              null,
                                              translator.TranslateString("SaveParameters"),
                                              translator.TranslateString("No"),
                                              string.Empty,
                                              translator.TranslateString("ParameterFileChangedTitle"),
                                              translator.TranslateString("ParameterFileChangedOptions"),
                                              true,
                                              false,
                                              new ConfirmationYesNoOverlayModel());
            }
            else if (_isClosing)
            {
                SaveParameter();
            }
        }

        #endregion

        /// <summary>
        /// Sets the page up in order: commands, the disconnect handler, header, oscilloscope
        /// settings, the model from StateMachine, and last the mode and IO-Link data events. The
        /// content page itself is built later, in InitializeComplete.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            RegisterCommands();

            if (StateMachine != null)
            {
                StateMachine.IOLinkDeviceDisconnected += new EventHandler<EventArgs>(IOLinkDeviceDisconnected);
            }

            SetHeader();

            _ioLinkOscilloscopeSettings = IOLinkOsciSettingsProvider.GetOsciSettings();
            ResetModel(StateMachine.GetScreenModel<DevicePageModel>());

            RegisterEvents();
        }

        /// <summary>
        /// Fills the header fields from the open parameter file, on Initialize and after a file is
        /// opened.
        /// </summary>
        private void SetHeader()
        {
            // Every header setter raises ParameterState and ParameterStateText as well, through
            // the OnPropertyChanged override.
            if (StateMachine.ParameterFile != null)
            {
                if (StateMachine.ParameterFile.Filename == null)
                {
                    FileName = "Neue Datei";
                }
                else FileName = StateMachine.ParameterFile.Filename.Name;

                ParameterModel deviceIdParam = null;
                // IO-Link files take the item number from the parameter named "18". Without it the
                // translated DeviceId is shown.
                if (StateMachine.ParameterFile?.IsIOLinkDevice == true)
                {
                    deviceIdParam = StateMachine.ParameterFile.Parameters
                       .Where(x => x.Name == "18").FirstOrDefault();

                    if (deviceIdParam != null)
                    {
                        ItemNumber = deviceIdParam.Value?.ToString();
                    }
                    else
                    {
                        ItemNumber = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString(StateMachine.ParameterFile.DeviceId.ToString());
                    }
                }
                else if (StateMachine.ParameterFile?.Module?.ModuleType == Shared.Enums.ModuleType.DW00
                         || StateMachine.ParameterFile?.Module?.ModuleType == Shared.Enums.ModuleType.PID00
                         || StateMachine.ParameterFile?.Module?.ModuleType == Shared.Enums.ModuleType.PWDXX
                         || StateMachine.ParameterFile?.Module?.ModuleType == Shared.Enums.ModuleType.PZD00
                         || StateMachine.ParameterFile?.Module?.ModuleType == Shared.Enums.ModuleType.PCD00)
                {
                    deviceIdParam = StateMachine.ParameterFile.Parameters
                        .Where(x => x.Name == "M").FirstOrDefault();

                    if (deviceIdParam != null)
                    {
                        ItemNumber = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString(deviceIdParam.Value?.ToString());
                    }
                    else
                    {
                        ItemNumber = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString(StateMachine.ParameterFile.DeviceCode);
                    }
                }
                else
                {
                    // All other serial files use the untranslated value of "M1", or the device
                    // code.
                    deviceIdParam = StateMachine.ParameterFile.Parameters?
                        .Where(x => x.Name == "M1").FirstOrDefault();

                    if (deviceIdParam != null)
                    {
                        ItemNumber = deviceIdParam.Value?.ToString();
                    }
                    else
                    {
                        ItemNumber = StateMachine.ParameterFile.DeviceCode;
                    }
                }


                ModuleType = StateMachine.ParameterFile.Module?.ModuleType;


                // IO-Link firmware comes from the parameter named "23", falling back to the
                // translated VendorId. Serial files use Firmware.Version, or "-.-" when no
                // firmware is known.
                if (StateMachine.ParameterFile?.IsIOLinkDevice == true)
                {
                    var firmwareParam = StateMachine.ParameterFile.Parameters
                            .Where(x => x.Name == "23").FirstOrDefault();

                    if (firmwareParam != null)
                    {
                        FirmwareVersion = firmwareParam.Value?.ToString();
                    }
                    else
                    {
                        FirmwareVersion = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString(StateMachine.ParameterFile.VendorId.ToString());
                    }
                }
                else if (StateMachine.ParameterFile.Firmware != null)
                {
                    FirmwareVersion = StateMachine.ParameterFile.Firmware.Version?.ToString();
                }
                else FirmwareVersion = "-.-";
            }
            else
            {
                // Without a parameter file the header shows fixed placeholder values.
                FileName = "Neue Datei";
                ItemNumber = "-";
                ModuleType = Shared.Enums.ModuleType.D1FP;
                FirmwareVersion = "7.0";
            }
        }
        /// <summary>
        /// Runs after Initialize, so the model and its menu already exist when the default content
        /// page is built.
        /// </summary>
        public override void InitializeComplete()
        {
            base.InitializeComplete();
            SetContentPage();
        }

        #region Helper

        /// <summary>
        /// Creates a content page from the type and arguments and initializes it. Event handlers
        /// are then attached according to its concrete type, before it becomes ContentFunction and
        /// InitializeComplete runs. Close requests from these pages lead back to SetContentPage,
        /// and parameter list view requests are forwarded to Request.
        /// </summary>
        private void RequestFunctionPage<T>(params object[] parameters)
        {
            IScreenViewModel funcPage = (IScreenViewModel)Application.Create(typeof(T), parameters);
            funcPage.Initialize();

            if (funcPage is ParameterGroupViewModel)
            {
                ((ParameterGroupViewModel)funcPage).ActionRequested += ParameterGroupActionRequested;
                ((ParameterGroupViewModel)funcPage).ControlTypeChangeRequested += ControlTypeChangeRequested;
                ((ParameterGroupViewModel)funcPage).ViewRequested += (s, e) => { Request(e.Type, e.Parameters); };
            }

            if (funcPage is ErrorDetails)
            {
                ((ErrorDetails)funcPage).ActionRequested += ErrorDetailsActionRequested;
            }

            if (funcPage is ErrorReaction)
            {
                ((ErrorReaction)funcPage).ActionRequested += ErrorReactionActionRequested;
            }

            ContentFunction = funcPage;
            ContentFunction.InitializeComplete();
        }

        /// <summary>
        /// Close returns to the default content page. Refresh only re-raises the state so the
        /// traffic light updates.
        /// </summary>
        private void ErrorDetailsActionRequested(object sender, ActionRequestedEventArgs e)
        {
            switch (e.Action)
            {
                case ActionType.Close:
                    SetContentPage();
                    break;
                case ActionType.Refresh:
                    OnPropertyChanged(() => ParameterState);
                    OnPropertyChanged(() => ParameterStateText);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only Close is handled; any other action is ignored.
        /// </summary>
        private void ErrorReactionActionRequested(object sender, ActionRequestedEventArgs e)
        {
            if (e.Action == ActionType.Close)
            {
                SetContentPage();
            }
        }

        /// <summary>
        /// Close returns to the default content page; Refresh updates the traffic light. Other
        /// actions are ignored.
        /// </summary>
        private void ParameterGroupActionRequested(object sender, ActionRequestedEventArgs e)
        {
            if (e.Action == ActionType.Close)
            {
                SetContentPage();
            }
            else if (e.Action == ActionType.Refresh)
            {
                OnPropertyChanged(() => ParameterState);
                OnPropertyChanged(() => ParameterStateText);
            }
        }

        /// <summary>
        /// Gathers clones of all file parameters whose group has the requested control type, across
        /// every group of that type. The first one's group becomes the remembered and highlighted
        /// group. With no match the list is empty, the remembered type and ID become null, and the
        /// highlight is left as it was.
        /// </summary>
        private void ControlTypeChangeRequested(object sender, ControlTypeChangeRequestedEventArgs e)
        {
            ObservableCollection<ParameterModel> parameters = new ObservableCollection<ParameterModel>();
            foreach (ParameterModel parameter in StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType == e.Action))
            {
                parameters.Add((ParameterModel)parameter.Clone());
            }

            _lastControlType = parameters.FirstOrDefault()?.ParameterGroup?.ControlType;
            _lastParameterGroupId = parameters.FirstOrDefault()?.ParameterGroup?.ID;

            if (parameters != null && parameters.Count > 0 && parameters.First().ParameterGroup != null)
            {
                SetPrameterGroupListHighlight(parameters.First().ParameterGroup.ID);
            }

            RequestFunctionPage<ParameterGroupViewModel>(parameters, new Action<ControlType>(ChangeViewFunc));
        }

        private void Notification()
        {
            NotifyBox.Show(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("DataSaved"));
            OnPropertyChanged(() => ParameterState);
            OnPropertyChanged(() => ParameterStateText);
        }

        /// <summary>
        /// Tells a shown parameter list to reload its parameters after an immediate send, then
        /// updates the traffic light.
        /// </summary>
        private void NotificationSendImmediately()
        {
            NotifyBox.Show(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("DataSended"));
            if (ContentFunction is ParameterGroupViewModel)
            {
                ((ParameterGroupViewModel)ContentFunction).ParametersRefreshed();
            }
            OnPropertyChanged(() => ParameterState);
            OnPropertyChanged(() => ParameterStateText);
        }

        /// <summary>
        /// Callback given to the content pages for switching groups by control type. A Kaskade
        /// request takes the first cascade kind that exists, in fixed order. For example, when only
        /// KaskadeOvo and KaskadeFvo exist, KaskadeOvo is chosen. If no group matches, nothing
        /// happens.
        /// </summary>
        private void ChangeViewFunc(ControlType controlType)
        {
            if (controlType == ControlType.Kaskade)
            {
                if (StateMachine.ParameterGroupExists(ControlType.KaskadeBestueckteAusgangsblende))
                {
                    controlType = ControlType.KaskadeBestueckteAusgangsblende;
                }
                else if (StateMachine.ParameterGroupExists(ControlType.KaskadeUvo))
                {
                    controlType = ControlType.KaskadeUvo;
                }
                else if (StateMachine.ParameterGroupExists(ControlType.KaskadeOvo))
                {
                    controlType = ControlType.KaskadeOvo;
                }
                else if (StateMachine.ParameterGroupExists(ControlType.KaskadeFvo))
                {
                    controlType = ControlType.KaskadeFvo;
                }
            }
            ParameterGroupModel parameterGroup = Model?.ParameterGroups?.Where(x => x != null && x.ControlType == controlType).FirstOrDefault();
        
            if (parameterGroup != null)
            {
                OnParameterGroup(parameterGroup);
            }
        }

        /// <summary>
        /// Method-group conversion ignores optional parameters, so the generic command registration
        /// needs this one-argument overload.
        /// </summary>
        private void OnParameterGroup(ParameterGroupModel parameterGroup)
        {
            OnParameterGroup(parameterGroup, false);
        }

        /// <summary>
        /// Shows one parameter group in the content area. SelectedTab is reset to 0 even before the
        /// null check. Error groups get an ErrorReaction page, a Kaskade group is swapped for its
        /// first subgroup, and Einpunktwert and Zweipunktwert both show the file's Einpunktwert
        /// group. Every other group gets a list of cloned parameters.
        /// </summary>
        private void OnParameterGroup(ParameterGroupModel parameterGroup, bool afterExpertModeChange = false)
        {
            SelectedTab = 0;
            if (parameterGroup == null) return;

            // The two IO-Link device views clear their oscilloscope settings before a group
            // replaces them.
            if (ContentFunction.GetType() == typeof(IOLinkD1FPDeviceViewModel)
                || ContentFunction.GetType() == typeof(IOLinkDFPDeviceViewModel))
            {
                ((IOsciSettingsViewModel)ContentFunction).ClearOsciSettings();
            }

            if (parameterGroup.ControlType == ControlType.ErrorReaction || parameterGroup.ControlType == ControlType.Error)
            {
                _lastControlType = parameterGroup.ControlType;
                _lastParameterGroupId = parameterGroup.ID;
                // The field is written instead of the property, because the property change would
                // call OnParameterGroup again through the OnPropertyChanged override.
                _selectedParameterGroup = parameterGroup;
                OnPropertyChanged(() => OsciFirstTabText);
                SetPrameterGroupListHighlight(parameterGroup.ID);
                RequestFunctionPage<ErrorReaction>(parameterGroup.ControlType);
                return;
            }
            if (parameterGroup.ControlType == ControlType.Kaskade && parameterGroup.ParameterGroups.Count > 0)
            {
                parameterGroup = parameterGroup.ParameterGroups[0];
            }
            SetPrameterGroupListHighlight(parameterGroup.ID);

            // Either control type is replaced by the group found among the file's parameters with
            // control type Einpunktwert, so both menu entries open the same group.
            if (parameterGroup.ControlType == ControlType.Einpunktwert || parameterGroup.ControlType == ControlType.Zweipunktwert)
            {
                parameterGroup = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType == ControlType.Einpunktwert)
                    .Select(x => x.ParameterGroup).FirstOrDefault();
            }

            var parameters = new ObservableCollection<ParameterModel>(parameterGroup.Parameters.Select(x => (ParameterModel)x.Clone()));
            var controlParameters = new ObservableCollection<ParameterModel>(parameterGroup.ControlParameters.Select(x => (ParameterModel)x.Clone()));

            _lastControlType = parameterGroup.ControlType;
            _lastParameterGroupId = parameterGroup.ID;
            _selectedParameterGroup = parameterGroup;
            OnPropertyChanged(() => OsciFirstTabText);

            RequestFunctionPage<ParameterGroupViewModel>(parameters, controlParameters, new Action<ControlType>(ChangeViewFunc));
        }

        /// <summary>
        /// Marks the group with this ID as selected in every menu tree; null deselects them all.
        /// The items are then cleared and re-added to the same collection, so it raises change
        /// notifications to the bound menu.
        /// </summary>
        private void SetPrameterGroupListHighlight(int? parameterGroupID)
        {
            var resultList = new List<MenuModel>();
            foreach (var item in Model.MenuModel)
            {
                SetIsSelected(item.ParameterGroups, parameterGroupID);
                if (item.ParameterGroupWithoutGroup != null)
                {
                    SetIsSelected(new ObservableCollection<ParameterGroupModel> { item.ParameterGroupWithoutGroup }, parameterGroupID);
                }
                resultList.Add(item);
            }

            Model.MenuModel.Clear();
            foreach (var item in resultList)
            {
                Model.MenuModel.Add(item);
            }
        }


        /// <summary>
        /// Walks the nested groups depth first. Only an exact ID match is selected. For example,
        /// with id 7 a child with ID 7 under a parent with ID 3 is selected and the parent is not.
        /// </summary>
        private void SetIsSelected(ObservableCollection<ParameterGroupModel> parameterGroups, int? id)
        {
            foreach (var item in parameterGroups)
            {
                if (item.ID == id)
                {
                    item.IsSelected = true;
                }
                else item.IsSelected = false;

                SetIsSelected(item.ParameterGroups, id);
            }
        }

        /// <summary>
        /// A change of SelectedParameterGroup opens that group when one is set and puts the device
        /// model back into Standard mode. Every other property, except the two state properties,
        /// also raises ParameterState and ParameterStateText. That exclusion stops the extra raises
        /// from recursing. For example, setting FileName raises FileName and both state properties.
        /// </summary>
        protected override void OnPropertyChanged(PropertyName property)
        {
            if (property.Equals(() => SelectedParameterGroup))
            {
                if (SelectedParameterGroup != null)
                {
                    OnParameterGroup(SelectedParameterGroup);
                }
                StateMachine.ChangeDeviceModelMode(DeviceModelMode.Standard);
            }
            else if (!property.Equals(() => ParameterState) && !property.Equals(() => ParameterStateText))
            {
                OnPropertyChanged(() => ParameterState);
                OnPropertyChanged(() => ParameterStateText);
            }


            base.OnPropertyChanged(property);
        }

        /// <summary>
        /// Remember the shown group so it can be reopened after the model is rebuilt; the ID is
        /// tried before the control type. SetContentPage clears both.
        /// </summary>
        private ControlType? _lastControlType;
        private int? _lastParameterGroupId;

        #endregion

        #region CommandResources

        /// <summary>
        /// Each property returns the command from GetResource&lt;ICommand&gt;() with no argument.
        /// RegisterCommands attaches the handlers to what these return.
        /// </summary>
        public static ICommand SaveCommand => GetResource<ICommand>();
        public static ICommand SaveAsCsvCommand => GetResource<ICommand>();
        public static ICommand SaveAsCommand => GetResource<ICommand>();
        public static ICommand SendParameterCommand => GetResource<ICommand>();
        public static ICommand SaveParameterCommand => GetResource<ICommand>();
        public static ICommand LoadParameterCommand => GetResource<ICommand>();
        public static ICommand CloseDeviceCommand => GetResource<ICommand>();
        public static ICommand DeviceModelCommand => GetResource<ICommand>();
        public static ICommand OpenParameterFileCommand => GetResource<ICommand>();
        public static ICommand ParameterGroupCommand => GetResource<ICommand>();
        public static ICommand ResetCommand => GetResource<ICommand>();
        public static ICommand OpenDetailsCommand => GetResource<ICommand>();
        public static ICommand AcknowledgeCommand => GetResource<ICommand>();
        public static ICommand OszilloskopCommand => GetResource<ICommand>();

        public static ICommand ControlWordDCommand => GetResource<ICommand>();
        public static ICommand ControlWordHCommand => GetResource<ICommand>();
        public static ICommand ControlWordMCommand => GetResource<ICommand>();
        public static ICommand ControlWordRCommand => GetResource<ICommand>();
        public static ICommand DynamicParameterPreviewCommand => GetResource<ICommand>();

        public static ICommand SystemCommandCommand => GetResource<ICommand>();

        public static ICommand DynamicParameterCommand => GetResource<ICommand>();
        public static ICommand SaveSettingsCommand => GetResource<ICommand>();
        public static ICommand RangeStringCommand => GetResource<ICommand>();
        public static ICommand EnableCommand => GetResource<ICommand>();
        public static ICommand DisableCommand => GetResource<ICommand>();

        #endregion

        #region CommunicationOverlay Properties

        private IScreenViewModel _controlLoopView;
        public IScreenViewModel ControlLoopView
        {
            get
            {
                return _controlLoopView;
            }
            private set
            {
                _controlLoopView = value;
                OnPropertyChanged(() => ControlLoopView);
            }
        }

        /// <summary>
        /// False for the six listed module types and true otherwise, including when no file or
        /// module exists. It is the can-execute check for OpenDetailsCommand.
        /// </summary>
        public bool DetailsExists
        {
            get
            {

                switch (StateMachine.ParameterFile?.Module?.ModuleType)
                {

                    case Shared.Enums.ModuleType.DW00:
                    case Shared.Enums.ModuleType.PCD00:
                    case Shared.Enums.ModuleType.PID00:
                    case Shared.Enums.ModuleType.PWDXX:
                    case Shared.Enums.ModuleType.PZD00:
                    case Shared.Enums.ModuleType.ECD:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Uses the same module list as DetailsExists and gates AcknowledgeCommand.
        /// </summary>
        public bool ErrorAcknowledgePossible
        {
            get
            {
                switch (StateMachine.ParameterFile?.Module?.ModuleType)
                {

                    case Shared.Enums.ModuleType.DW00:
                    case Shared.Enums.ModuleType.PCD00:
                    case Shared.Enums.ModuleType.PID00:
                    case Shared.Enums.ModuleType.PWDXX:
                    case Shared.Enums.ModuleType.PZD00:
                    case Shared.Enums.ModuleType.ECD:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Read through to the parameter file. LoadParameterFileData raises both, since an opened
        /// file can change the kind of device.
        /// </summary>
        public bool IsSerialCommunication => !StateMachine.ParameterFile.IsIOLinkDevice;
        public bool IsIOLinkCommunication => StateMachine.ParameterFile.IsIOLinkDevice;
        public bool IsDeviceConnected => StateMachine.IsDeviceConnected;

        /// <summary>
        /// True while either the local preview flag or live updating in StateMachine is on, so
        /// clearing the local flag alone does not end the preview.
        /// </summary>
        private bool _previewDynamicParameters;
        public bool PreviewDynamicParameters
        {
            get
            {
                return _previewDynamicParameters || StateMachine.DynamicParameterUpdate;
            }
            set
            {
                _previewDynamicParameters = value;
                OnPropertyChanged(() => PreviewDynamicParameters);
            }
        }

        /// <summary>
        /// These read through to StateMachine and are refreshed when IOLinkDataOutputChanged fires.
        /// </summary>
        public bool IsInitButtonActive => StateMachine.IsInitButtonActive;
        public bool IsDisabledButtonActive => StateMachine.IsDisabledButtonActive;
        public bool IsHoldButtonActive => StateMachine.IsHoldButtonActive;
        public bool IsActiveButtonActive => StateMachine.IsActiveButtonActive;
        public bool IsFaultButtonActive => StateMachine.IsFaultButtonActive;

        /// <summary>
        /// Control-bit states refreshed when IOLinkDataInputChanged fires. DynamicParameterUpdate
        /// is raised by OnSetDynamicParameter.
        /// </summary>
        public bool IsControlBitRSet => StateMachine.IsControlBitRSet;
        public bool IsControlBitMSet => StateMachine.IsControlBitMSet;
        public bool DynamicParameterUpdate => StateMachine.DynamicParameterUpdate;
        public bool IsControlBitHSet => StateMachine.IsControlBitHSet;
        public bool IsControlBitDSet => StateMachine.IsControlBitDSet;

        /// <summary>
        /// Both conditions check the same module list, so this is true exactly when the module type
        /// is none of those six.
        /// </summary>
        public bool ShowCommunicationButtons => DetailsExists && ErrorAcknowledgePossible;

        #endregion
    }
}
