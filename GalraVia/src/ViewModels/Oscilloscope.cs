/*
 * A WPF screen view model for an oscilloscope page. Initialize binds the close and play commands,
 * loads the model from the StateMachine and subscribes to program-mode and disconnect events.
 * InitializeComplete builds an embedded device page that matches the loaded module, then copies
 * the channel selections from this model onto that page's measurement points. Later model changes
 * go through OnModelPropertyChanged, which keeps those points in step. Dispose removes the event
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ninject;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.DeviceModels;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using LanriRen.QUALARO.Wpf;
using Application = LanriRen.QUALARO.Wpf.Application;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.DeviceModels;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels
{
    public class Oscilloscope : ScreenViewModel<OscilloscopeModel>
    {
        #region Private members

        /// <summary>
        /// Backing field for ContentFunction. It stays null until OnDeviceModel creates a page, and
        /// GetContentModel returns null while it is.
        /// </summary>
        private IScreenViewModel _contentFunction;

        #endregion

        /// <summary>
        /// Gets or sets the StateMachine.
        /// </summary>
        [Inject]
        private StateMachine StateMachine { get; set; }

        /// <summary>
        /// Gets or sets the CommunicationFacadeSwitcher.
        /// </summary>
        [Inject]
        private CommunicationFacadeSwitcher CommunicationFacadeSwitcher { get; set; }

        #region Constructors

        /// <summary>
        /// Ninject sets the [Inject] properties after the constructor runs, so StateMachine and
        /// CommunicationFacadeSwitcher can only be used from Initialize onward.
        /// </summary>
        public Oscilloscope()
        {
        }

        #endregion

        #region Public commands

        /// <summary>
        /// The command objects are static and shared by every instance; RegisterCommands binds them
        /// to this instance's handlers.
        /// </summary>
        public static ICommand CloseDeviceCommand => GetResource<ICommand>();

        public static ICommand PlayCommand => GetResource<ICommand>();

        #endregion

        #region Public properties

        /// <summary>
        /// True only for the three expert modes; refreshed through OnProgramModeChanged.
        /// </summary>
        public bool IsExpertMode => StateMachine.ProgramMode == ProgramMode.Expert1
                                    || StateMachine.ProgramMode == ProgramMode.Expert2
                                    || StateMachine.ProgramMode == ProgramMode.Expert3;

        public IScreenViewModel ContentFunction
        {
            get
            {
                return _contentFunction;
            }

            private set
            {
                _contentFunction = value;
                // The change notification lets the view swap in the newly created device page.
                OnPropertyChanged(() => ContentFunction);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Commands are bound before the model is reset, and events are subscribed last, once the
        /// model from the StateMachine is in place.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            RegisterCommands();
            ResetModel(StateMachine.GetScreenModel<OscilloscopeModel>());
            RegisterEvents();
        }

        private void RegisterCommands()
        {
            CommandHandler.Register(CloseDeviceCommand, Close);
            CommandHandler.Register(PlayCommand, StartOscilloscope);
        }

        private void RegisterEvents()
        {
            // These handlers hold a reference to this instance through the StateMachine, so
            // Dispose must remove both of them.
            StateMachine.ProgramModeChanged += OnProgramModeChanged;
            StateMachine.DeviceDisconnected += OnDeviceDisconnected;
        }

        private void OnDeviceDisconnected(object sender, EventArgs e)
        {
            // The three callbacks all return ProgramMode to UserMode. The first and third also
            // open the main screen, in opposite order, and the second does not. Only the first
            // button text is translated; the other two are empty strings.
            Request<ConfirmationYesNoOverlay>(
                () =>
                {
                    OpenMainScreen();
                    StateMachine.ProgramMode = ProgramMode.UserMode;
                },
                () =>
                {
                    StateMachine.ProgramMode = ProgramMode.UserMode;
                },
                () =>
                {
                    StateMachine.ProgramMode = ProgramMode.UserMode;
                    OpenMainScreen();
                },
                Translation.Engine.TranslateString("ReturnToMainPage"),
                string.Empty,
                string.Empty,
                Translation.Engine.TranslateString("DeviceDisconnectedTitle"),
                Translation.Engine.TranslateString("DeviceDisconnected"),
                false,
                false,
                new ConfirmationYesNoOverlayModel());
        }

        private void OpenMainScreen()
        {
            RequestLast<MainScreenViewModel>();
        }

        private void OnProgramModeChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(() => IsExpertMode);
        }

        /// <summary>
        /// Follows the same lifecycle as this screen: the page is created with the given
        /// constructor parameters and initialized. It is then published through ContentFunction,
        /// which raises the change, and only then is InitializeComplete called on it.
        /// </summary>
        private void RequestFunctionPage<T>(params object[] parameters)
        {
            var content = (IScreenViewModel)Application.Create(typeof(T), parameters);
            content.Initialize();
            ContentFunction = content;
            ContentFunction.InitializeComplete();
        }

        /// <summary>
        /// Each call re-reads ContentFunction. It returns null when no page exists or the page is
        /// of a type not listed here, and callers check for null before using the result.
        /// </summary>
        private DeviceModel GetContentModel()
        {
            switch (ContentFunction)
            {
                case D1FPDeviceViewModel d1FPDeviceViewModel:
                    return d1FPDeviceViewModel.Model;
                case DFPDeviceViewModel dfpDeviceViewModel:
                    return dfpDeviceViewModel.Model;
                case IOLinkDFPDeviceViewModel ioLinkDFPDeviceViewModel:
                    return ioLinkDFPDeviceViewModel.Model;
                case IOLinkD1FPDeviceViewModel ioLinkD1FPDeviceViewModel:
                    return ioLinkD1FPDeviceViewModel.Model;
                case DFPDDeviceViewModel dfpdDeviceViewModel:
                    return dfpdDeviceViewModel.Model;
                default:
                    return null;
            }
        }

        /// <summary>
        /// With no module loaded, no page is created. Module types not handled here also leave
        /// ContentFunction unchanged. DFPD uses the same view model whether or not the device is
        /// IO-Link.
        /// </summary>
        private void OnDeviceModel()
        {
            if (StateMachine.ParameterFile.Module == null)
            {
                return;
            }

            if (StateMachine.ParameterFile.IsIOLinkDevice)
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1FP:
                        // The method group is cast to Action<ControlType> because a params
                        // object[] argument cannot take a method group without a delegate type.
                        RequestFunctionPage<IOLinkD1FPDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                    case ModuleType.DFP:
                        RequestFunctionPage<IOLinkDFPDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                    case ModuleType.DFPD:
                        RequestFunctionPage<DFPDDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                }
            }
            else
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1FP:
                        RequestFunctionPage<D1FPDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                    case ModuleType.DFP:
                        RequestFunctionPage<DFPDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                    case ModuleType.DFPD:
                        RequestFunctionPage<DFPDDeviceViewModel>(
                            (Action<ControlType>)ChangeViewFunc, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Handed as a callback to each device page that OnDeviceModel creates.
        /// </summary>
        public void ChangeViewFunc(ControlType controlType)
        {

        }

        public void GoToMainScreen()
        {
            RequestLast<MainScreenViewModel>();
        }

        /// <summary>
        /// Bound to CloseDeviceCommand, and does the same as GoToMainScreen.
        /// </summary>
        public void Close()
        {
            GoToMainScreen();
        }

        /// <summary>
        /// Bound to PlayCommand, and opens the oscilloscope settings screen.
        /// </summary>
        public void StartOscilloscope()
        {
            Request<OscilloscopeSettings>();
        }

        /// <summary>
        /// The device page has to exist before any channel sync, because every later step reaches
        /// the points through GetContentModel.
        /// </summary>
        public override void InitializeComplete()
        {
            base.InitializeComplete();
            OnDeviceModel();

            if (GetContentModel() != null)
            {
                // Actual-value and set-point points are matched by Text here, while
                // OnModelPropertyChanged matches them by Id. For example, with
                // IsActualValueChannelActive true, the matching point receives [ActualValue].
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Text == Model.ActualValueMeasurementPoint.Text))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.ActualValueMeasurementPoint.Id));
                }

                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Text == Model.SetPointMeasurementPoint.Text))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.SetPointMeasurementPoint.Id));
                }
            }

            // The diagnose points currently set on the device are read back so the selections
            // start from the device's state.
            int measurementPointA = CommunicationFacadeSwitcher.CommunicationFacade.GetMeasurementPointDiagnoseA();
            int measurementPointB = CommunicationFacadeSwitcher.CommunicationFacade.GetMeasurementPointDiagnoseB();

            // FirstOrDefault leaves a selection null when the device reports an Id that is not in
            // MeasurementPointsU2. Assigning after the page exists means any resulting
            // model-change handling can find a content model.
            Model.SelectedMeasurementPointDiagnoseA = Model.MeasurementPointsU2.Where(x => x.Id == measurementPointA).FirstOrDefault();
            Model.SelectedMeasurementPointDiagnoseB = Model.MeasurementPointsU2.Where(x => x.Id == measurementPointB).FirstOrDefault();
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            base.OnPropertyChanged(property);
        }

        protected override void OnModelPropertyChanged(PropertyName property)
        {
            base.OnModelPropertyChanged(property);

            // On a diagnose selection change, every point with an active channel is cleared,
            // except those with Id 0 or 1 and the points now chosen for A or B. Example: A moves
            // from point 5 to 7 while B stays on 9; point 5 is deactivated, and 7 and 9 are kept.
            if (GetContentModel() != null && (property.Equals(() => Model.SelectedMeasurementPointDiagnoseA) || property.Equals(() => Model.SelectedMeasurementPointDiagnoseB)))
            {
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x =>
                             x.Channels.Any(y => y.Active) && x.Id != 0 && x.Id != 1 && (Model.SelectedMeasurementPointDiagnoseA == null || x.Id != Model.SelectedMeasurementPointDiagnoseA.Id) && (Model.SelectedMeasurementPointDiagnoseB == null || x.Id != Model.SelectedMeasurementPointDiagnoseB.Id)))
                {
                    deviceMeasurementPoint.DeactivateChannels();
                }
            }

            // Choosing a diagnose point switches its channel on. The model raises IsChannelAActive
            // on every write while a point is chosen, so the marking branch below runs for the new
            // point.
            if (property.Equals(() => Model.SelectedMeasurementPointDiagnoseA))
            {
                Model.IsChannelAActive = true;
            }

            if (property.Equals(() => Model.SelectedMeasurementPointDiagnoseB))
            {
                Model.IsChannelBActive = true;
            }

            // All remaining branches write to the device page's points, so without a page there is
            // nothing to update.
            if (GetContentModel() == null)
            {
                return;
            }

            // The channel list is recomputed rather than toggled. When IsChannelAActive becomes
            // false, GetSelectedChannels leaves A out, so the point loses that channel and keeps
            // the rest.
            if (property.Equals(() => Model.IsChannelAActive) && Model.SelectedMeasurementPointDiagnoseA != null && GetContentModel().MeasurementPoints.Where(x => x.Id == Model.SelectedMeasurementPointDiagnoseA.Id).Any())
            {              
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Id == Model.SelectedMeasurementPointDiagnoseA.Id))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.SelectedMeasurementPointDiagnoseA.Id));
                }
            }

            if (property.Equals(() => Model.IsChannelBActive) && Model.SelectedMeasurementPointDiagnoseB != null && GetContentModel().MeasurementPoints.Where(x => x.Id == Model.SelectedMeasurementPointDiagnoseB.Id).Any())
            {
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Id == Model.SelectedMeasurementPointDiagnoseB.Id))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.SelectedMeasurementPointDiagnoseB.Id));
                }
            }

            // Runs when the actual-value flag flips, pushing the recomputed list to the
            // actual-value point found by Id.
            if (property.Equals(() => Model.IsActualValueChannelActive))
            {
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Id == Model.ActualValueMeasurementPoint.Id))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.ActualValueMeasurementPoint.Id));
                }
            }

            // Runs when the set-point flag flips, in the same way as the actual-value branch.
            if (property.Equals(() => Model.IsSetPointChannelActive))
            {
                foreach (var deviceMeasurementPoint in GetContentModel().MeasurementPoints.Where(x => x.Id == Model.SetPointMeasurementPoint.Id))
                {
                    deviceMeasurementPoint.SetSelectedChannels(GetSelectedChannels((MeasurementPointsEnum)Model.SetPointMeasurementPoint.Id));
                }
            }
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);

            // Removes the handlers added in RegisterEvents, so the StateMachine no longer refers
            // to this instance.
            StateMachine.ProgramModeChanged -= OnProgramModeChanged;
            StateMachine.DeviceDisconnected -= OnDeviceDisconnected;
        }

        /// <summary>
        /// Builds the channels to show on one measurement point. Each channel is added only when
        /// its flag is on and the point matches its role. Example: if A and B both select point 7
        /// and both flags are on, point 7 gets [A, B]. The list is empty when nothing applies,
        /// which clears the point's selection.
        /// </summary>
        private List<Channel> GetSelectedChannels(MeasurementPointsEnum measurementPointsEnum)
        {
            List<Channel> channels = new List<Channel>();
            if (Model.IsActualValueChannelActive && measurementPointsEnum == MeasurementPointsEnum.ActualValue)
            {
                channels.Add(Channel.ActualValue);
            }
            if (Model.IsSetPointChannelActive && measurementPointsEnum == MeasurementPointsEnum.SetPoint)
            {
                channels.Add(Channel.SetPoint);
            }
            // The enum value is compared to the numeric Id of the chosen point, so the enum values
            // must line up with those Ids.
            if (Model.SelectedMeasurementPointDiagnoseA != null && Model.IsChannelAActive && (int)measurementPointsEnum == Model.SelectedMeasurementPointDiagnoseA.Id)
            {
                channels.Add(Channel.A);
            }
            if (Model.SelectedMeasurementPointDiagnoseB != null && Model.IsChannelBActive && (int)measurementPointsEnum == Model.SelectedMeasurementPointDiagnoseB.Id)
            {
                channels.Add(Channel.B);
            }
            return channels;
        }

        #endregion
    }
}
