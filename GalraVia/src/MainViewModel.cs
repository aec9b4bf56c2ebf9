/*
 * Drives the main window. It holds the current screen view model and an optional overlay shown on
 * top of it, and keeps a back stack for each. It also switches the program mode (normal, expert,
 * service, developer or production) behind password prompts and yes/no confirmations. Screens and
 * overlays raise ViewRequested, BackRequested and CloseRequested: OnViewModelRequested sends a
 * request by the requested type's interfaces, pushing the shown screen or overlay before creating
 * the new one, and the back handlers pop to an earlier entry. The bound ProgramMode follows the
 * state machine's ProgramModeChanged event, which is hooked only when InitComplete is called after
 * injection; changing SelectedLanguage switches the translation culture and saves the choice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using GalraVia.Wpf.ViewModels.Terminalmode;
using Ninject;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Commands;
using LanriRen.QUALARO.Wpf.Windows;

namespace GalraVia.Wpf
{
    using Business.Wpf.Implementation;
    using Business.Wpf;
    using Shared.Enums;
    using Shared.Event;

    public class MainViewModel : ViewModel
    {
        #region MemberVariables

        /// <summary>
        /// Backing field of SelectedLanguage. It stays null until a language is assigned, because
        /// the constructor fills Languages but selects none.
        /// </summary>
        private LanguageModel _selectedLanguage;

        /// <summary>
        /// Back stack of screens. OnScreenRequested pushes the outgoing screen and GetHistoryItem
        /// pops down to a requested type. The screen being shown is held in _content, not on this
        /// stack.
        /// </summary>
        private Stack<IScreenViewModel> _history;
        /// <summary>
        /// Back stack of overlays. OnOverlayRequested pushes onto it, and ClearOverlayContent(true)
        /// empties it as a whole when the overlay closes.
        /// </summary>
        private Stack<IOverlayModelBase> _overlayHistory;

        private IScreenViewModel _content;
        /// <summary>
        /// Backing fields of the busy properties. This class never assigns them itself; they change
        /// only through the public setters.
        /// </summary>
        private bool _isBusyVisible;
        private string _busyStep;
        private int _busyPercentage;

        /// <summary>
        /// IsOverlayVisible and IsScreenLocked always change together: both become true in
        /// SetOverlayContent and both become false in CloseOverlay.
        /// </summary>
        private bool _isOverlayVisible;
        private bool _isScreenLocked;

        /// <summary>
        /// Bound copy of the state machine's mode. OnProgramModeChanged writes it; the mode
        /// commands change StateMachine.ProgramMode instead.
        /// </summary>
        private ProgramMode _programMode;
        /// <summary>
        /// Translated label for the developer-level mode. It is set to the developer text or the
        /// production text just before the password prompt, depending on which command was used.
        /// </summary>
        private string _developerModeName;

        /// <summary>
        /// The overlay shown above Content, or null when none is open.
        /// </summary>
        private IOverlayModelBase _overlay;

        /// <summary>
        /// Property injection fills this only after the constructor has run, so the constructor
        /// must not use it. InitComplete subscribes to its mode event.
        /// </summary>
        [Inject]
        public StateMachine StateMachine { get; set; }

        [Inject]
        public ServiceContextWPF ServiceContext { get; set; }

        /// <summary>
        /// Used by the SelectedLanguage setter to store the chosen culture.
        /// </summary>
        [Inject]
        public Business.Wpf.Interfaces.IMainWindowFacade MainWindowFacade { get; set; }

        #endregion

        #region Ctor/Dtor

        /// <summary>
        /// Runs before injection. It creates the empty back stacks, shows the main screen and
        /// registers the keyboard commands, and uses none of the injected properties.
        /// </summary>
        public MainViewModel()
        {
            _history = new Stack<IScreenViewModel>();
            _overlayHistory = new Stack<IOverlayModelBase>();

            WindowManager.WindowClosed += OnChildWindowClosed;

            // The cultures the start page offers, so that a language saved here is found there.
            Languages = new List<LanguageModel>
            {
                new LanguageModel("de-DE", "flagGerman"),
                new LanguageModel("en-GB", "flagEnglish"),
            };

            // The main screen becomes the first Content. Both history stacks stay empty until
            // another screen or overlay is requested.
            IScreenViewModel mainScreen = CreateViewModel<ViewModels.MainScreenViewModel>();
            SetContent(mainScreen);

            // Each command is a RoutedUICommand with a Ctrl gesture: Ctrl+T terminal, Ctrl+E
            // expert, Ctrl+D developer, Ctrl+P production, Ctrl+X process data, Ctrl+B read-speed
            // test and Ctrl+S service.
            var terminalCommand = new RoutedUICommand("Terminal", "Terminal", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.T, ModifierKeys.Control) });
            // Expert, default and service commands are kept in public properties. The other
            // commands are locals that exist only through their registration below.
            ExpertModeCommand = new RoutedUICommand("Expert", "Expert", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.E, ModifierKeys.Control) });
            var developerModeCommand = new RoutedUICommand("Developer", "Developer", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.D, ModifierKeys.Control) });
            var productionModeCommand = new RoutedUICommand("Production", "Production", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.P, ModifierKeys.Control) });
            var processDataCommand = new RoutedUICommand("ProcessData", "ProcessData", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.X, ModifierKeys.Control) });
            var testParameterReadSpeed = new RoutedUICommand("TestParameterReadSpeed", "TestParameterReadSpeed", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.B, ModifierKeys.Control) });
            // Has no key gesture, so it only runs when something invokes the command object
            // itself. Its name and text reuse "Expert".
            DefaultModeCommand = new RoutedUICommand("Expert", "Expert", typeof(MainViewModel));
            ServiceModeCommand = new RoutedUICommand("Service", "Service", typeof(MainViewModel),
                new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) });


            // Each command is mapped to a parameterless handler. The handlers read StateMachine,
            // so they rely on injection having happened before a gesture is used.
            CommandHandler.Register(testParameterReadSpeed, OnTestParameterReadSpeed);
            CommandHandler.Register(terminalCommand, OnTerminalModeRequester);
            CommandHandler.Register(ExpertModeCommand, OnExpertModeRequester);
            CommandHandler.Register(developerModeCommand, OnDeveloperModeRequester);
            CommandHandler.Register(productionModeCommand, OnProductionModeRequester);
            CommandHandler.Register(ServiceModeCommand, OnServiceModeRequester);
            CommandHandler.Register(processDataCommand, OnProcessDataRequester);
            CommandHandler.Register(DefaultModeCommand, OnDefaultModeRequester);
        }

        /// <summary>
        /// Must be called after injection. Until then mode changes made on the state machine
        /// neither update ProgramMode nor start a parameter read.
        /// </summary>
        public void InitComplete()
        {
            StateMachine.ProgramModeChanged += OnProgramModeChanged;
        }

        /// <summary>
        /// Declared async void because it is an event handler, so the state machine raising the
        /// event does not wait for the parameter read to finish.
        /// </summary>
        async void OnProgramModeChanged(object sender, ProgrammModeChangedEventArgs e)
        {
            // The bound mode is updated before the read starts, so the view shows the new mode
            // while parameters load.
            ProgramMode = e.ProgramMode;

            // The full read runs only when entering developer or service mode with a connected
            // IO-Link device. For example, service mode with no device connected, or with no
            // parameter file loaded, only updates ProgramMode.
            if ((ProgramMode == ProgramMode.DeveloperMode && StateMachine.IsDeviceConnected && StateMachine.ParameterFile?.IsIOLinkDevice == true) ||
                (ProgramMode == ProgramMode.ServiceMode && StateMachine.IsDeviceConnected && StateMachine.ParameterFile?.IsIOLinkDevice == true))
            {
                await ReadAllParameters();
            }
        }

        /// <summary>
        /// Starts the busy indicator, then awaits the read of all parameters through whichever
        /// communication facade CommunicationFacadeSwitcher currently holds.
        /// </summary>
        private async Task ReadAllParameters()
        {
            BusyIndicator.Start();
            await CommunicationFacadeSwitcher.CommunicationFacade.ReadAllParametersAsync();
        }                                  

        #endregion

        #region Commands

        public ICommand ExpertModeCommand { get; set; }
        public ICommand DefaultModeCommand { get; set; }
        public ICommand ServiceModeCommand { get; set; }

        /// <summary>
        /// Returning to normal mode asks for confirmation only when leaving expert, service or
        /// developer mode; from any other mode it switches at once. Each confirmation gets a yes
        /// action that sets the mode and a no action that only re-raises ProgramMode, so bindings
        /// read the unchanged value again.
        /// </summary>
        private void OnDefaultModeRequester()
        {
            LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            if (StateMachine.ProgramMode == ProgramMode.ExpertMode)
            {
                // The confirmation is requested through OnViewModelRequested, like a request from
                // a screen. It therefore becomes an overlay and goes through the overlay stack.
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        StateMachine.ProgramMode = ProgramMode.NormalMode;
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , translationEngine.TranslateString("ExitExpertModeConfirmation")
                    , translationEngine.TranslateString("ExitExpertModeConfirmationTitel")));
            }
            else if (StateMachine.ProgramMode == ProgramMode.ServiceMode)
            {
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        StateMachine.ProgramMode = ProgramMode.NormalMode;
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , translationEngine.TranslateString("ExitServiceModeConfirmation")
                    , translationEngine.TranslateString("ExitServiceModeConfirmationTitel")));
            }
            else if (StateMachine.ProgramMode == ProgramMode.DeveloperMode)
            {
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        StateMachine.ProgramMode = ProgramMode.NormalMode;
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? translationEngine.TranslateString("ExitProductionModeConfirmation") : translationEngine.TranslateString("ExitDeveloperModeConfirmation")
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? translationEngine.TranslateString("ExitProductionModeConfirmationTitel") : translationEngine.TranslateString("ExitDeveloperModeConfirmationTitel")));
            }
            else
            {
                // No confirmation is needed here. For example, from normal mode this sets normal
                // mode again and refreshes the binding.
                StateMachine.ProgramMode = ProgramMode.NormalMode;
                OnPropertyChanged(() => ProgramMode);
            }
        }

        /// <summary>
        /// Ctrl+D acts only when the device is not IO-Link, which includes having no parameter
        /// file; Ctrl+P covers the IO-Link case. Both end in the same DeveloperMode.
        /// </summary>
        void OnDeveloperModeRequester()
        {
            if (StateMachine.ParameterFile?.IsIOLinkDevice != true)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                DeveloperModeName = translationEngine.TranslateString("DeveloperMode");
                RequestDeveloperOrProductionMode();
            }
        }

        void OnProductionModeRequester()
        {
            // With no parameter file the comparison is null == true, which is false, so Ctrl+P
            // does nothing.
            if (StateMachine.ParameterFile?.IsIOLinkDevice == true)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                DeveloperModeName = translationEngine.TranslateString("ProductionMode");
                RequestDeveloperOrProductionMode();
            }
        }

        /// <summary>
        /// Asks for the DeveloperMode password and acts on the result. OK enters the mode,
        /// Incorrect shows a one-button message overlay, and Cancel only re-notifies ProgramMode.
        /// Any other result does nothing.
        /// </summary>
        private void RequestDeveloperOrProductionMode()
        {
            var result = PasswordRequester.Show(ProgramMode.DeveloperMode, StateMachine.ParameterFile?.IsIOLinkDevice ?? false, StateMachine.IsDeviceConnected, StateMachine.GetCustomerAreas());
            if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.OK)
            {
                if (StateMachine.ParameterFile?.IsIOLinkDevice == true)
                {
                    // The two-second pause happens only for IO-Link devices and comes before the
                    // mode is set. The parameter read that the mode change may trigger therefore
                    // starts after it.
                    Thread.Sleep(2000);
                }
                // Setting the state machine's mode raises ProgramModeChanged. That handler updates
                // the bound ProgramMode and may start the full parameter read.
                StateMachine.ProgramMode = ProgramMode.DeveloperMode;
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Incorrect)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                // The yes/no overlay type is reused as a plain message: an empty action, a
                // translated "Ok" label and the incorrect-password title and text.
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() => { })
                    , null
                    , null
                    , translationEngine.TranslateString("Ok")
                    , string.Empty
                    , string.Empty
                    , translationEngine.TranslateString("PasswordIncorrectTitle")
                    , translationEngine.TranslateString("PasswordIncorrect")
                    , false
                    , false
                    , new ConfirmationYesNoOverlayModel()));
                // Re-raised so that a binding on ProgramMode falls back to the mode still in
                // force.
                OnPropertyChanged(() => ProgramMode);
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Cancel)
            {
                OnPropertyChanged(() => ProgramMode);
            }
        }

        /// <summary>
        /// Leaving developer or service mode for expert mode needs a confirmation first; from any
        /// other mode the password prompt comes at once, including from expert mode itself.
        /// Declining re-notifies ProgramMode and keeps the current mode.
        /// </summary>
        private void OnExpertModeRequester()
        {
            if (StateMachine.ProgramMode == ProgramMode.DeveloperMode)
            {
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        ExpertModeRequester();
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitProductionModeConfirmation") : LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitDeveloperModeConfirmation")
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitProductionModeConfirmationTitel") : LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitDeveloperModeConfirmationTitel")));
            }
            else if (StateMachine.ProgramMode == ProgramMode.ServiceMode)
            {
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        ExpertModeRequester();
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitServiceModeConfirmation")
                    , LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitServiceModeConfirmationTitel")));
            }
            else
            {
                ExpertModeRequester();
            }
        }

        /// <summary>
        /// Only developer mode needs a confirmation before the service password prompt. From
        /// expert, normal or service mode the prompt appears directly.
        /// </summary>
        private void OnServiceModeRequester()
        {
            if (StateMachine.ProgramMode == ProgramMode.DeveloperMode)
            {
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() =>
                    {
                        ServiceModeRequester();
                    })
                    , new Action(() =>
                    {
                        OnPropertyChanged(() => ProgramMode);
                    })
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitProductionModeConfirmation") : LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitDeveloperModeConfirmation")
                    , (StateMachine.ParameterFile?.IsIOLinkDevice ?? false) ? LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitProductionModeConfirmationTitel") : LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ExitDeveloperModeConfirmationTitel")));
            }
            else
            {
                ServiceModeRequester();
            }
        }

        /// <summary>
        /// Opens process data through ProcessDataOverlay.Show. It does not go through
        /// OnViewModelRequested, so the overlay stack of this class is not touched.
        /// </summary>
        private void OnProcessDataRequester()
        { 
            ProcessDataOverlay.Show(StateMachine);
        }

        /// <summary>
        /// Requires the active facade to be an IOLinkCommunicationFacade; any other facade makes
        /// the cast throw InvalidCastException.
        /// </summary>
        private void OnTestParameterReadSpeed()
        {
            ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).TestOscilloscopeDataSpeed();
        }

        /// <summary>
        /// Handles the result the same way as RequestDeveloperOrProductionMode, without the IO-Link
        /// pause. Setting ExpertMode raises ProgramModeChanged, and that handler starts no
        /// parameter read for expert mode.
        /// </summary>
        private void ExpertModeRequester()
        {
            var result = PasswordRequester.Show(ProgramMode.ExpertMode, StateMachine.ParameterFile?.IsIOLinkDevice ?? false, StateMachine.IsDeviceConnected, StateMachine.GetCustomerAreas());
            if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.OK)
            {
                StateMachine.ProgramMode = ProgramMode.ExpertMode;
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Incorrect)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() => { })
                    , null
                    , null
                    , translationEngine.TranslateString("Ok")
                    , string.Empty
                    , string.Empty
                    , translationEngine.TranslateString("PasswordIncorrectTitle")
                    , translationEngine.TranslateString("PasswordIncorrect")
                    , false
                    , false
                    , new ConfirmationYesNoOverlayModel()));
                OnPropertyChanged(() => ProgramMode);
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Cancel)
            {
                OnPropertyChanged(() => ProgramMode);
            }
        }

        /// <summary>
        /// On OK the selected customer area is stored before the mode changes, so it is already in
        /// place when ProgramModeChanged is handled and any parameter read begins. The NotAvailable
        /// result is handled only in this method, with its own message.
        /// </summary>
        private void ServiceModeRequester()
        {
            var result = PasswordRequester.Show(ProgramMode.ServiceMode, StateMachine.ParameterFile?.IsIOLinkDevice ?? false, StateMachine.IsDeviceConnected, StateMachine.GetCustomerAreas());
            if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.OK)
            {
                StateMachine.CustomerAreaId = result.SelectedCustomerArea;
                StateMachine.ProgramMode = ProgramMode.ServiceMode;
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Incorrect)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() => { })
                    , null
                    , null
                    , translationEngine.TranslateString("Ok")
                    , string.Empty
                    , string.Empty
                    , translationEngine.TranslateString("PasswordIncorrectTitle")
                    , translationEngine.TranslateString("PasswordIncorrect")
                    , false
                    , false
                    , new ConfirmationYesNoOverlayModel()));
                OnPropertyChanged(() => ProgramMode);
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.NotAvailable)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() => { })
                    , null
                    , null
                    , translationEngine.TranslateString("Ok")
                    , string.Empty
                    , string.Empty
                    , translationEngine.TranslateString("PasswordNotAvilableTitle")
                    , translationEngine.TranslateString("PasswordNotAvailable")
                    , false
                    , false
                    , new ConfirmationYesNoOverlayModel()));
                OnPropertyChanged(() => ProgramMode);
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Cancel)
            {
                OnPropertyChanged(() => ProgramMode);
            }
        }

        /// <summary>
        /// The prompt is shown with no mode. The terminal screen opens only for OK with a connected
        /// device; OK without a device, and Cancel, do nothing. ProgramMode is not re-notified
        /// because the mode never changes here.
        /// </summary>
        private void OnTerminalModeRequester()
        {
            var result = PasswordRequester.Show(null, StateMachine.ParameterFile?.IsIOLinkDevice ?? false, StateMachine.IsDeviceConnected, StateMachine.GetCustomerAreas());
            if (StateMachine.IsDeviceConnected && result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.OK)
            {
                // Terminalmode is requested with null parameters. OnViewModelRequested decides
                // from its interfaces whether it becomes a screen or an overlay.
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ViewModels.Terminalmode.Terminalmode), null));
            }
            else if (result.PasswordRequesterResult == PasswordRequester.PasswordRequesterResult.Incorrect)
            {
                LanriRen.QUALARO.Shared.Translation.ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
                OnViewModelRequested(this, new ViewRequestedEventArgs(typeof(ConfirmationYesNoOverlay),
                    new Action(() => { })
                    , null
                    , null
                    , translationEngine.TranslateString("Ok")
                    , string.Empty
                    , string.Empty
                    , translationEngine.TranslateString("PasswordIncorrectTitle")
                    , translationEngine.TranslateString("PasswordIncorrect")
                    , false
                    , false
                    , new ConfirmationYesNoOverlayModel()));
            }
        }
        #endregion

        #region bindingproperties

        /// <summary>
        /// Both flag visibilities are always Visible. The SelectedLanguage setter still raises
        /// change notifications for them.
        /// </summary>
        public Visibility EnglishVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        public Visibility GermanVisibility
        {
            get
            {
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Set once in the constructor to German and English. Each entry carries a culture, its
        /// native name and a flag image.
        /// </summary>
        public IEnumerable<LanguageModel> Languages { get; private set; }

        public LanguageModel SelectedLanguage
        {
            get { return _selectedLanguage; }
            // Setting this also switches the translation culture, through the OnPropertyChanged
            // override, and saves the choice as the start page does. Assigning null makes that
            // override throw.
            set
            {
                _selectedLanguage = value;
                OnPropertyChanged(() => SelectedLanguage);
                MainWindowFacade.SaveLanguage(new Models.Wpf.DataModels.Language { Culture = value.Culture });
                OnPropertyChanged(() => GermanVisibility);
                OnPropertyChanged(() => EnglishVisibility);
            }
        }

        /// <summary>
        /// The screen shown in the window. Its setter is private, so only SetContent and
        /// ClearContent replace it.
        /// </summary>
        public IScreenViewModel Content
        {
            get { return _content; }
            private set
            {
                _content = value;
                OnPropertyChanged(() => Content);
            }
        }

        /// <summary>
        /// Each busy setter raises a notification on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public bool IsBusyVisible
        {
            get { return _isBusyVisible; }
            set
            {
                _isBusyVisible = value;
                OnPropertyChanged(() => IsBusyVisible);
            }
        }

        public string BusyStep
        {
            get { return _busyStep; }
            set
            {
                _busyStep = value;
                OnPropertyChanged(() => BusyStep);
            }
        }

        public int BusyPercentage
        {
            get { return _busyPercentage; }
            set
            {
                _busyPercentage = value;
                OnPropertyChanged(() => BusyPercentage);
            }
        }

        /// <summary>
        /// Assigned only in SetOverlayContent and CloseOverlay.
        /// </summary>
        public bool IsOverlayVisible
        {
            get { return _isOverlayVisible; }
            private set
            {
                _isOverlayVisible = value;
                OnPropertyChanged(() => IsOverlayVisible);
            }
        }

        public bool IsScreenLocked
        {
            get { return _isScreenLocked; }
            private set
            {
                _isScreenLocked = value;
                OnPropertyChanged(() => IsScreenLocked);
            }
        }

        /// <summary>
        /// The setter is private. Other code changes the mode on StateMachine, and this property
        /// follows through OnProgramModeChanged.
        /// </summary>
        public ProgramMode ProgramMode
        {
            get { return _programMode; }
            private set
            {
                _programMode = value;
                OnPropertyChanged(() => ProgramMode);
            }
        }

        public string DeveloperModeName
        {
            get { return _developerModeName; }
            private set 
            { 
                _developerModeName = value;
                OnPropertyChanged(() => DeveloperModeName);
            }
        }

        /// <summary>
        /// Replaced by SetOverlayContent and cleared by ClearOverlayContent(true).
        /// </summary>
        public IOverlayModelBase Overlay
        {
            get { return _overlay; }
            private set
            {
                _overlay = value;
                OnPropertyChanged(() => Overlay);
            }
        }

#endregion
        /// <summary>
        /// Generic shortcut that passes typeof(T) to the Type-based overload.
        /// </summary>
        private IScreenViewModel CreateViewModel<T>(params Object[] parameters)
        {
            return CreateViewModel(typeof(T), parameters);
        }

        /// <summary>
        /// Creates the instance through Application.Create and calls Initialize before returning
        /// it. SetContent later subscribes its events and calls InitializeComplete, so every screen
        /// gets Initialize, then event wiring, then InitializeComplete.
        /// </summary>
        private IScreenViewModel CreateViewModel(Type type, Object[] parameters)
        {
            var viewModel = (IScreenViewModel)Application.Create(type, parameters);
            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// Overlay counterpart of CreateViewModel, with the same Initialize-first order before
        /// SetOverlayContent.
        /// </summary>
        private IOverlayModelBase CreateOverlay(Type type, Object[] parameters)
        {
            var viewModel = (IOverlayModelBase)Application.Create(type, parameters);
            viewModel.Initialize();
            return viewModel;
        }

        /// <summary>
        /// Pops the screen history down to the most recent entry of the given type and disposes
        /// each entry it skips. With a null type, or a type not on the stack, it just pops the top
        /// entry. Example: stack [Main, A, B] with B on top and ofType Main: B and A are disposed
        /// and Main is returned, leaving the stack empty. An empty stack makes Pop throw
        /// InvalidOperationException.
        /// </summary>
        private IScreenViewModel GetHistoryItem(Type ofType)
        {
            IScreenViewModel historyItem = null;

            // Any is checked first, so the loop below reaches an entry of the type before the
            // stack runs out.
            if (ofType != null && _history.Any(x => x.GetType() == ofType))
            {
                historyItem = _history.Pop();
                // Compares exact runtime types, so an entry of a subclass of ofType does not
                // match.
                while (historyItem.GetType() != ofType)
                {
                    if (historyItem is IDisposable)
                    {
                        ((IDisposable)historyItem).Dispose();
                    }

                    if (_history.Count == 0)
                    {
                        throw new Exception("No history item found!");
                    }

                    historyItem = _history.Pop();
                }
            }
            else
            {
                historyItem = _history.Pop();
            }

            return historyItem;
        }

        /// <summary>
        /// Same walk as GetHistoryItem, applied to the overlay stack.
        /// </summary>
        private IOverlayModelBase GetOverlayHistoryItem(Type ofType)
        {
            IOverlayModelBase historyItem = null;

            if (ofType != null && _overlayHistory.Any(x => x.GetType() == ofType))
            {
                historyItem = _overlayHistory.Pop();
                while (historyItem.GetType() != ofType)
                {
                    if (historyItem is IDisposable)
                    {
                        ((IDisposable)historyItem).Dispose();
                    }

                    if (_overlayHistory.Count == 0)
                    {
                        throw new Exception("No history item found!");
                    }

                    historyItem = _overlayHistory.Pop();
                }
            }
            else
            {
                historyItem = _overlayHistory.Pop();
            }

            return historyItem;
        }

        /// <summary>
        /// Catches the SelectedLanguage notification and switches the translation culture before
        /// the base class notifies listeners. They therefore read strings in the new culture.
        /// </summary>
        protected override void OnPropertyChanged(PropertyName property)
        {
            if (property.Equals(() => SelectedLanguage))
            {
                LanriRen.QUALARO.Shared.Translation.Translation.Engine.SetCulture(SelectedLanguage.Culture);
            }

            base.OnPropertyChanged(property);
        }

        private void OnChildWindowClosed(object sender, WindowEventArgs e)
        {
        }

        /// <summary>
        /// Removes the handler added in InitComplete so the state machine's event no longer
        /// references this view model.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            StateMachine.ProgramModeChanged -= OnProgramModeChanged;
            base.Dispose(isDisposing);
        }

        #region Content Control

        /// <summary>
        /// Unhooks the previous screen without disposing it and without clearing Content, then
        /// wires the new screen's requests to this class before making it current. Disposal is left
        /// to the callers: OnScreenRequested keeps the old screen on the stack, and
        /// OnHistoryRequested disposes it.
        /// </summary>
        private void SetContent(IScreenViewModel viewModel)
        {
            if (Content != null)
            {
                ClearContent(false);
            }

            viewModel.ViewRequested += OnViewModelRequested;
            viewModel.BackRequested += OnHistoryRequested;
            Content = viewModel;
            Content.InitializeComplete();
        }

        /// <summary>
        /// Wires an overlay the same way SetContent wires a screen, plus CloseRequested, then shows
        /// it and locks the screen. The previous overlay, if any, is unhooked but not disposed,
        /// because it may sit on the overlay history.
        /// </summary>
        private void SetOverlayContent(IOverlayModelBase viewModel)
        {
            if (Content != null)
            {
                ClearOverlayContent(false);
            }

            viewModel.ViewRequested += OnViewModelRequested;
            viewModel.BackRequested += OnHistoryRequested;
            viewModel.CloseRequested += OnOverlayCloseRequested;
            Overlay = viewModel;
            IsOverlayVisible = true;
            IsScreenLocked = true;
            Overlay.InitializeComplete();

        }

        /// <summary>
        /// Detaches this class from the current screen's events and, with setToNull, also clears
        /// Content. Content must not be null, and nothing here disposes it.
        /// </summary>
        private void ClearContent(Boolean setToNull)
        {
            Content.ViewRequested -= OnViewModelRequested;
            Content.BackRequested -= OnHistoryRequested;

            if (setToNull)
            {
                Content = null;
            }
        }

        /// <summary>
        /// With setToNull false only the events are detached, for an overlay that is being
        /// replaced. With true the overlay is also disposed and cleared, and the whole overlay
        /// history is dropped.
        /// </summary>
        private void ClearOverlayContent(Boolean setToNull)
        {
            if (Overlay == null)
            {
                return;
            }

            Overlay.ViewRequested -= OnViewModelRequested;
            Overlay.BackRequested -= OnHistoryRequested;
            Overlay.CloseRequested -= OnOverlayCloseRequested;

            if (setToNull)
            {
                if (Overlay is IDisposable)
                {
                    ((IDisposable)Overlay).Dispose();
                }

                Overlay = null;
                _overlayHistory.Clear();
            }
        }

        /// <summary>
        /// Hides and unlocks first, then tears down the overlay and its history.
        /// </summary>
        private void CloseOverlay()
        {
            IsOverlayVisible = false;
            IsScreenLocked = false;
            ClearOverlayContent(true);
        }

        #endregion

        #region ContentHandler

        /// <summary>
        /// Dispatch uses all interfaces the requested type implements, including inherited ones.
        /// The overlay check comes first, so a type implementing both interfaces is treated as an
        /// overlay, and a type implementing neither is ignored.
        /// </summary>
        private void OnViewModelRequested(object sender, ViewRequestedEventArgs e)
        {
            if (e.Type.GetInterfaces().Contains(typeof(IOverlayModelBase)))
            {
                OnOverlayRequested(sender, e);
            }
            else if (e.Type.GetInterfaces().Contains(typeof(IScreenViewModel)))
            {
                OnScreenRequested(sender, e);
            }            
        }

        /// <summary>
        /// Before the outgoing screen is pushed, a top entry of its same type is popped and
        /// disposed. Example: stack [Main] with Content A1; requesting another A pushes A1 and
        /// shows A2. When A2 then requests B, A1 is popped and disposed and A2 is pushed, giving
        /// [Main, A2].
        /// </summary>
        private void OnScreenRequested(object sender, ViewRequestedEventArgs e)
        {
            IScreenViewModel content;

            // Peek() yields the most recent entry, the top of the stack.
            if (_history.Count > 0 && _history.Peek().GetType() == Content.GetType())
            {
                var disposable = _history.Pop();
                
                if (disposable is IDisposable) ((IDisposable)disposable).Dispose();
            }

            _history.Push(Content);
            content = CreateViewModel(e.Type, e.Parameters);
            SetContent(content);
        }

        /// <summary>
        /// The current overlay is pushed as is; nothing is pushed when no overlay is showing.
        /// </summary>
        private void OnOverlayRequested(object sender, ViewRequestedEventArgs e)
        {
            if (Overlay != null) _overlayHistory.Push(Overlay);
            // The new overlay replaces the shown one, and the previous overlay stays alive on the
            // stack for a later back request.
            IOverlayModelBase overlay = CreateOverlay(e.Type, e.Parameters);

            SetOverlayContent(overlay);
        }

        /// <summary>
        /// Sends a back request to the screen history or the overlay history by the type's
        /// interfaces. Unlike OnViewModelRequested both checks run, so a type implementing both
        /// steps back in both stacks.
        /// </summary>
        private void OnHistoryRequested(object sender, ViewRequestedEventArgs e)
        {
            if (e.Type.GetInterfaces().Contains(typeof(IScreenViewModel)))
            {
                OnHistoryRequested(e.Type);
            }

            if (e.Type.GetInterfaces().Contains(typeof(IOverlayModelBase)))
            {
                OnOverlayHistoryRequested(e.Type);
            }
        }

        /// <summary>
        /// The history entry is taken first; the current screen is then disposed rather than
        /// pushed, so going back discards it. The restored screen is refreshed and wired again
        /// through SetContent.
        /// </summary>
        private void OnHistoryRequested(Type type)
        {
            IScreenViewModel content = GetHistoryItem(type);

            if (Content is IDisposable)
            {
                ((IDisposable)Content).Dispose();
            }

            content.Refresh();
            SetContent(content);
        }

        /// <summary>
        /// With an empty overlay history, a back request closes the overlay instead of popping.
        /// </summary>
        private void OnOverlayHistoryRequested(Type type)
        {
            if (_overlayHistory.Count == 0)
            {
                CloseOverlay();
                return;
            }

            // The overlay being left is disposed. The earlier one is refreshed and shown again
            // without being created anew.
            IOverlayModelBase overlay = GetOverlayHistoryItem(type);

            if (Overlay is IDisposable)
            {
                ((IDisposable)Overlay).Dispose();
            }
            
            overlay.Refresh();
            SetOverlayContent(overlay);
        }

        /// <summary>
        /// A close request from any overlay closes the overlay entirely and clears its whole
        /// history, not just one level.
        /// </summary>
        private void OnOverlayCloseRequested(object sender, EventArgs e)
        {
            CloseOverlay();           
        }

        #endregion

        #region classes

        /// <summary>
        /// Entry of Languages: a culture, its native display name and a flag image looked up as a
        /// resource by key.
        /// </summary>
        public class LanguageModel : WpfModel
        {
            public CultureInfo Culture { get; private set; }
            public ImageSource Image { get; private set; }
            public String Name { get; private set; }

            /// <summary>
            /// Chains to the culture constructor first, then loads the flag image resource by its
            /// key.
            /// </summary>
            public LanguageModel(String cultureCode, String imageSource) : this(cultureCode)
            {
                Image = ViewModel<object>.GetResource<ImageSource>(imageSource);
            }

            public LanguageModel(String cultureCode)
            {
                // An unknown culture code makes the CultureInfo constructor throw
                // CultureNotFoundException. NativeName gives, for example, "Deutsch (Deutschland)"
                // for de-DE and "English (United Kingdom)" for en-GB.
                Culture = new CultureInfo(cultureCode);
                Name = Culture.NativeName;
            }
        }
        #endregion
    }
}
