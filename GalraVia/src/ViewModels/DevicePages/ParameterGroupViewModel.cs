/*
 * Drives one device settings page. It takes a list of parameter clones to show and a list of
 * control parameters. Initialize filters the shown ones by program mode and permission into
 * Model.Parameters. Typed properties for channel limits, scaling, offset, ramps and the
 * linearization curve read and write those parameters by Name or IO-Link id. Edits reach
 * OnListPropertyChanged, which raises the dependent notifications, writes the value through to
 * StateMachine.ParameterFile and raises the state machine's change event. A two-second timer,
 * shared by all instances through static fields, copies dynamic IO-Link values back onto the shown
 * clones.
 */
namespace GalraVia.Wpf.ViewModels.DevicePages
{
	using GalraVia.Business.Wpf;
	using GalraVia.Business.Wpf.Implementation;
	using GalraVia.Business.Wpf.Interfaces;
	using GalraVia.Models.Wpf.DataModels;
	using GalraVia.Models.Wpf.DevicePages;
	using GalraVia.Models.Wpf.Parameters;
	using GalraVia.Models.Wpf.RampModels;
	using GalraVia.Models.Wpf.StandardOverlays;
	using GalraVia.Shared.Enums;
	using GalraVia.Shared.Event;
	using GalraVia.Wpf.Internal;
	using GalraVia.Wpf.ViewModels.StandardOverlays;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Timers;
	using System.Windows;
	using System.Windows.Input;
	using LanriRen.QUALARO.Components.ViewModels;
	using LanriRen.QUALARO.Shared;
	using LanriRen.QUALARO.Shared.Translation;
	using LanriRen.QUALARO.Wpf.Commands;

	/// <summary>
	/// StateMachine, DevicePageFacade and the facade switcher come in through Ninject property
	/// injection, so the constructors cannot use them. Everything that touches the state machine
	/// runs later, from Initialize, InitializeComplete, command handlers or timer ticks.
	/// </summary>
	public class ParameterGroupViewModel : Internal.ScreenViewModel<DevicePageModel>
	{
		[Ninject.Inject]
		public IDevicePageFacade DevicePageFacade { get; set; }

		[Ninject.Inject]
		public StateMachine StateMachine { get; set; }

		[Ninject.Inject]
		public CommunicationFacadeSwitcher _communicationFacadeSwitcher { get; set; }

		/// <summary>
		/// Raised with ActionType.Close by the cancel command and with ActionType.Refresh when a
		/// shown parameter reports a HasDifferentValues change. The owner of the page decides what
		/// either request does.
		/// </summary>
		public event ActionRequestedEventHandler ActionRequested;

		/// <summary>
		/// Raised by ChangeControlTypeCommand with the control type bound to the command, so the
		/// owner can switch this page to another group.
		/// </summary>
		public event ControlTypeChangeRequestedEventHandler ControlTypeChangeRequested;

		/// <summary>
		/// Static, so one flag covers every instance of the page. The auto-reset timer fires every
		/// two seconds no matter how long the awaited refresh takes, and this flag stops a tick
		/// from starting a second refresh while one is still running.
		/// </summary>
		private static bool _isUpdatingDynamicParameters = false;

		/// <summary>
		/// Set only while the refresh copies the device's values onto this page, so those copies
		/// are not applied to the file as edits.
		/// </summary>
		private bool _isCopyingDynamicParameters;

		/// <summary>
		/// The full list of parameters this page watches. Initialize subscribes to each one and
		/// adds only those that pass ShouldParameterBeDisplayed to Model.Parameters. The dynamic
		/// refresh and the H24 rule work on this whole list, so hidden parameters are updated as
		/// well.
		/// </summary>
		private IList<ParameterModel> _displayParameters;

		/// <summary>
		/// Copied into Model.ControlParameters on every Initialize without any permission filter.
		/// With the two-argument constructor it is the same list object as the display list.
		/// </summary>
		private IList<ParameterModel> _controlParameters;

		/// <summary>
		/// Maps each PZD ramp graph slot to an S parameter name. SetPZDRampParameters creates it,
		/// and that method runs only from the ControlType getter on a page whose first shown
		/// parameter is in the PZDRamp group. The PZD value, name and half-graph properties read
		/// through it, so they depend on that getter having run first.
		/// </summary>
		private PZDRampParamaterNames PZDRampParamaterNames { get; set; }

		/// <summary>
		/// Callback from the owning page. Buttons built by GetDeviceButton invoke it with their
		/// control type to swap the page content.
		/// </summary>
		private System.Action<GalraVia.Shared.Enums.ControlType> _changePageContent;

		/// <summary>
		/// One timer for the whole application domain. Each new page stops and disposes the
		/// previous timer, so only the newest instance's handler receives ticks.
		/// </summary>
		private static System.Timers.Timer _dynamicParameterLifeCycle;

		/// <summary>
		/// Replaces the shared timer. The old timer is stopped, disposed and cleared before a new
		/// 2000 ms auto-reset timer is wired to this instance's handler. Because every constructor
		/// chain reaches this call, creating a page detaches the handler of the page created before
		/// it.
		/// </summary>
		private void InitializeDynamicParameterTimer()
		{
			if (_dynamicParameterLifeCycle != null)
			{
				_dynamicParameterLifeCycle.Stop();
				_dynamicParameterLifeCycle.Dispose();
				_dynamicParameterLifeCycle = null;
			}
			// The Elapsed handler of a System.Timers.Timer with no synchronizing object runs on a
			// thread-pool thread, not on the UI thread.
			_dynamicParameterLifeCycle = new System.Timers.Timer(2000);
			_dynamicParameterLifeCycle.Elapsed += OnDynamicParameterLifeCycleElapsed;
			_dynamicParameterLifeCycle.AutoReset = true;
			_dynamicParameterLifeCycle.Start();
		}

		/// <summary>
		/// async void, because this is a timer event handler. Nothing awaits it, so a failed
		/// refresh is caught here and _isUpdatingDynamicParameters is always reset.
		/// </summary>
		private async void OnDynamicParameterLifeCycleElapsed(object source, ElapsedEventArgs e)
        {
			// Only IO-Link connections are refreshed. The facade is cast to
			// IOLinkCommunicationFacade below, so serial communication is ruled out first.
			if (!CommunicationFacadeSwitcher.IsSerialCommunication)
            {
				// A refresh needs three things: a connected device, dynamic updates switched on in
				// the state machine, and no earlier refresh still running. The null-conditional
				// check also covers a tick that arrives before the StateMachine property has been
				// injected.
				if (StateMachine?.IsDeviceConnected == true && StateMachine.DynamicParameterUpdate && !_isUpdatingDynamicParameters)
				{
					_isUpdatingDynamicParameters = true;

					try
					{
						await ((IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade).RefreshDynamicParameters();

						// After RefreshDynamicParameters the file's parameters hold the device
						// values. Only those flagged IsDynamic are copied onto the page.
						var dynamicParameters = StateMachine.ParameterFile.Parameters.Where(x => x.IsDynamic).ToList();

						if (dynamicParameters.Count > 0)
						{
							// The flag is set before the loop because each Value assignment below
							// can reach OnListPropertyChanged. That handler checks the flag before
							// it writes a value back into the file.
							_isCopyingDynamicParameters = true;
							foreach (var dynamicParameter in dynamicParameters)
							{
								// The match is by Name against the full display list, not by ID. A
								// dynamic parameter that has no clone on this page is skipped.
								var displayedParameter = _displayParameters.FirstOrDefault(x => x.Name == dynamicParameter.Name);

								if (displayedParameter != null)
								{
									// A null Value or LoadedValue from the file does not overwrite
									// what the page shows. Error is copied unconditionally, so a
									// cleared error also clears on the page.
									if (dynamicParameter.Value != null)
									{
										displayedParameter.Value = dynamicParameter.Value;
									}

									if (dynamicParameter.LoadedValue != null)
									{
										displayedParameter.LoadedValue = dynamicParameter.LoadedValue;
									}

									displayedParameter.Error = dynamicParameter.Error;
								}
							}
							// Called whenever the file has at least one dynamic parameter, even if
							// none of them matched a clone. It runs inside the try block, on the
							// timer thread.
							ParametersRefreshed();
						}
					}
					catch (Exception)
					{
						// A failed refresh is skipped; the next tick tries again.
					}
					finally
					{
						_isUpdatingDynamicParameters = false;
						_isCopyingDynamicParameters = false;
					}
				}
			}
		}

		/// <summary>
		/// These four buttons are built at field initialisation with translated captions and a
		/// fixed Active mode. Unlike buttons from GetDeviceButton, they do not look at parameter
		/// permissions.
		/// </summary>
		private DeviceButtonViewModel _scalingDeviceButton = new DeviceButtonViewModel(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateEnum(GalraVia.Shared.Enums.ControlType.Scaling), DeviceButtonMode.Active, "/Resources/Images/DeviceModelImages/Skalierung.svg");

		private DeviceButtonViewModel _rampsDeviceButton = new DeviceButtonViewModel(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateEnum(GalraVia.Shared.Enums.ControlType.Ramps), DeviceButtonMode.Active, "/Resources/Images/DeviceModelImages/Rampen.svg");

		private DeviceButtonViewModel _minMaxDeviceButton = new DeviceButtonViewModel(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateEnum(GalraVia.Shared.Enums.ControlType.MinMax), DeviceButtonMode.Active, "/Resources/Images/DeviceModelImages/MinMax.svg");

		private DeviceButtonViewModel _offsetDeviceButton = new DeviceButtonViewModel(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateEnum(GalraVia.Shared.Enums.ControlType.Offset), DeviceButtonMode.Active, "/Resources/Images/DeviceModelImages/Offset.svg");

		/// <summary>
		/// Starts with empty lists, registers the command handlers and takes over the shared
		/// refresh timer. The other constructors chain here, so every instance does all three.
		/// </summary>
		public ParameterGroupViewModel()
		{
			_displayParameters = new List<ParameterModel>();
			_controlParameters = new List<ParameterModel>();

			RegisterCommands();
			InitializeDynamicParameterTimer();
		}

		/// <summary>
		/// The same list object becomes both the display and the control list. It is stored by
		/// reference, so changes the caller makes to it are picked up at the next Initialize.
		/// </summary>
		public ParameterGroupViewModel(IList<ParameterModel> parameters, System.Action<GalraVia.Shared.Enums.ControlType> changePageContent) : this()
		{
			_changePageContent = changePageContent;
			_displayParameters = parameters;
			_controlParameters = parameters;
		}

		/// <summary>
		/// Chains through the two-argument constructor and then replaces only the control list. The
		/// display list and the callback stay as set there.
		/// </summary>
		public ParameterGroupViewModel(IList<ParameterModel> parameters, IList<ParameterModel> controlParameters, System.Action<GalraVia.Shared.Enums.ControlType> changePageContent) : this(parameters, changePageContent)
		{
			_controlParameters = controlParameters;
		}

		public DeviceButtonViewModel ScalingDeviceButton
		{
			get { return _scalingDeviceButton; }
		}

		public DeviceButtonViewModel RampsDeviceButton
		{
			get { return _rampsDeviceButton; }
		}

		public DeviceButtonViewModel MinMaxDeviceButton
		{
			get { return _minMaxDeviceButton; }
		}

		public DeviceButtonViewModel OffsetDeviceButton
		{
			get { return _offsetDeviceButton; }
		}

		/// <summary>
		/// True only when all of these hold: A10 exists in the file as a RangeParameterModel, the
		/// device is connected, A10's loaded value (not its edited value) is 1, and the current
		/// mode grants read_write on A10 through GetParameterPermission. The signal generator
		/// command's can-execute reads this property, and it is re-announced on HasDifferentValues
		/// changes.
		/// </summary>
		public bool IsSignalGeneratorEnabled
		{
			get
			{
				var signalGeneratorParameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
				if (signalGeneratorParameter != null)
				{
					if (signalGeneratorParameter is RangeParameterModel)
					{
						RangeParameterModel rangeParameter = signalGeneratorParameter as RangeParameterModel;
						if (StateMachine.IsDeviceConnected && (rangeParameter.LoadedValue?.Value == 1))
						{
							return GetParameterPermission(signalGeneratorParameter) == GalraViaRightsEnum.read_write;
						}
					}

					return false;
				}
				return false;
			}
		}

		private void RegisterCommands()
		{
			Action<GalraVia.Shared.Enums.ControlType> onChangeControlType = (ControlType controlType) => { OnChangeControlType(controlType); };

			// Only SignalGeneratorCommand and ActivateLinearizationCommand get can-execute
			// delegates here. Those delegates re-read IsSignalGeneratorEnabled and
			// CanSeeActivateLinearization each time they are evaluated.
			CommandHandler.Register<string>(DoubleClickCommand, OnDoubleClickCommand);
			CommandHandler.Register(CancelCommand, OnCancel);
			CommandHandler.Register(LoadLinearizationCommand, OnLoadLinearization);
			CommandHandler.Register(SaveLinearizationCommand, OnSaveLinearization);
			CommandHandler.Register(ClearLinearizationCommand, OnClearLinearization);
			CommandHandler.Register<int>(ChangeLinearParameterGroupCommand, OnChangeLinearParameterGroupCommand);

			CommandHandler.Register<ControlType>(ChangeControlTypeCommand, onChangeControlType);

			CommandHandler.Register(SignalGeneratorCommand, OnSignalGeneratorCommand, () => IsSignalGeneratorEnabled);

			CommandHandler.Register<RangeStringParameterModel>(RangeStringParameterGroupCommand, OnRangeString);

			CommandHandler.Register<WriteOnlyParameterModel>(WriteOnlyParameterGroupCommand, OnWriteOnly);

			CommandHandler.Register(ActivateLinearizationCommand, OnActivateLinearization, () => CanSeeActivateLinearization);
		}

		/// <summary>
		/// The int is the ID of the linearization sub group (tab) to show. Initialize rebuilds
		/// Model with the new selection, so ShouldParameterBeDisplayed hides D parameters of the
		/// other sub group. The graph points and the header are then recomputed from the new list.
		/// The order matters: both read Model.Parameters, so they must run after Initialize.
		/// </summary>
		private void OnChangeLinearParameterGroupCommand(int obj)
		{
			LinearizationSwitcherSelection = obj;
			Initialize();
			UpdateLinearizationGraphPoints();
			OnPropertyChanged(() => LinearizationHeader);
		}

		/// <summary>
		/// Lets the user pick a .linx file, loads it through StateMachine.LoadLinearizationFile and
		/// copies its D values onto the page when it fits the open file. A null result shows an
		/// OK-only message. The module check passes when both files have no module or both have the
		/// same ModuleType. A firmware difference asks for confirmation before loading, and a
		/// module mismatch only shows a message.
		/// </summary>
		private void OnLoadLinearization()
		{
			var openFileDialog = new System.Windows.Forms.OpenFileDialog();
			openFileDialog.InitialDirectory = DevicePageFacade.GetLinearizationSavePath().FullName;
			openFileDialog.Multiselect = false;
			openFileDialog.DefaultExt = ".linx";
			openFileDialog.Filter = "GalraVia Linearization|*.linx";
			openFileDialog.Title = "Select linearization file";

			if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && !string.IsNullOrEmpty(openFileDialog.FileName))
			{
				var parameterFile = StateMachine.LoadLinearizationFile(openFileDialog.FileName, true);

				if (parameterFile == null)
				{
					ITranslationEngine translation = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

					// The overlay serves as a message box. Its yes action returns at once and only
					// the Ok caption is filled; the no and close captions are empty strings.
					Request<ConfirmationYesNoOverlay>(
								new System.Action(() =>
								{
									return;
								}),
								null, // Is Dirty
								null, // Validator
								translation.TranslateString("Ok"), //yesButtonText
								string.Empty, //noButtonText
								string.Empty, //closeButtonText
								translation.TranslateString("FileDoesNotExistTitle"), //title
								translation.TranslateString("FileDoesNotExist"),//message
								false, // Default Button, optional
								false, // Glowing Border, optional
								new ConfirmationYesNoOverlayModel()
								{
								});

					return;
				}

				// Example: if the open file has a module and the loaded file has none, neither
				// side of the condition holds, so the module message is shown. If both files lack
				// a module, the check passes.
				if ((StateMachine.ParameterFile.Module == null && parameterFile.Module == null) ||
					(StateMachine.ParameterFile.Module != null && parameterFile.Module != null && StateMachine.ParameterFile.Module.ModuleType == parameterFile.Module.ModuleType))
				{

					// A version present on only one side counts as different. The return below
					// skips the direct load, so the D values are copied only if the user confirms.
					// The yes action gets the loaded file through the overlay model's
					// ParameterFile.
					if (StateMachine.ParameterFile.Firmware?.Version != parameterFile.Firmware?.Version)
					{
						Request<ConfirmationYesNoOverlay>(
									new System.Action<ParameterFile>(LoadLinearizationData),
									null, // Is Dirty
									null, // Validator
									LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("LoadAnyways"), //yesButtonText
									LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Cancel"), //noButtonText
									string.Empty, //closeButtonText
									LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("FirmwareIsDifferentTitle"), //title
									string.Format(LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("FirmwareIsDifferentReject"), StateMachine.ParameterFile.Firmware?.Version?.ToString(), parameterFile.Firmware?.Version?.ToString()),//message
									true, // Default Button, optional
									false, // Glowing Border, optional
									new ConfirmationYesNoOverlayModel()
									{
										ParameterFile = parameterFile
									});
						return;
					}

					LoadLinearizationData(parameterFile);
				}
				else
				{
					Request<ConfirmationYesNoOverlay>(
								new System.Action(() =>
								{
									return;
								}),
								null, // Is Dirty
								null, // Validator
								LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Ok"), //yesButtonText
								string.Empty, //noButtonText
								string.Empty, //closeButtonText
								LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ModuleIsDifferentTitle"), //title
								LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("ModuleIsDifferentReject"),//message
								false, // Default Button, optional
								false, // Glowing Border, optional
								new ConfirmationYesNoOverlayModel()
								{
									ParameterFile = parameterFile
								});
				}
			}
		}

		/// <summary>
		/// Copies the Value of every parameter in the loaded file whose name starts with "D" onto
		/// the same-named parameter in Model.Parameters. Only parameters currently shown are
		/// targets, so with linearization tabs the hidden tab's points are not loaded. Each
		/// assignment goes through OnListPropertyChanged like a user edit.
		/// </summary>
		private void LoadLinearizationData(ParameterFile parameterFile)
		{
			foreach (var parameter in parameterFile.Parameters.Where(x => x.Name.StartsWith("D")))
			{
				var target = Model.Parameters.FirstOrDefault(x => x.Name == parameter.Name);
				if (target != null)
				{
					target.Value = parameter.Value;
				}
			}
		}

		/// <summary>
		/// Writes through DevicePageFacade.SaveLinearizationFile, passing the whole parameter file
		/// and the current connection state. Nothing happens if the dialog is cancelled or returns
		/// an empty name.
		/// </summary>
		private void OnSaveLinearization()
		{
			ITranslationEngine translation = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

			var saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			saveFileDialog.Filter = "GalraVia Linearization|*.linx";
			saveFileDialog.Title = translation.TranslateString("SaveFileDialogTitle");
			saveFileDialog.InitialDirectory = DevicePageFacade.GetLinearizationSavePath().FullName;
			// The default name has no leading backslash, so the dialog combines it with
			// InitialDirectory.
			saveFileDialog.FileName = @"Neue Datei.linx";

			if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK && saveFileDialog.FileName != string.Empty)
			{
				// Saving writes the whole current parameter file. The chosen name is set on that
				// object only for the write, so the open file keeps its own name.
				var fileName = StateMachine.ParameterFile.Filename;
				StateMachine.ParameterFile.Filename = new FileInfo(saveFileDialog.FileName);

				DevicePageFacade.SaveLinearizationFile(StateMachine.ParameterFile, StateMachine.IsDeviceConnected);
				StateMachine.ParameterFile.Filename = fileName;
			}
		}

		/// <summary>
		/// Sets ValueX and ValueY to 0 on every shown D parameter whose runtime type is exactly
		/// LinearParameterModel. The exact type test leaves subclasses alone and makes the cast in
		/// the foreach valid. Points on a hidden tab are not cleared.
		/// </summary>
		private void OnClearLinearization()
		{
			var linearParameters = Model.Parameters.Where(x => x.Name.StartsWith("D") && x.GetType() == typeof(LinearParameterModel));

			foreach (LinearParameterModel linearParameter in linearParameters)
			{
				linearParameter.ValueX = 0;
				linearParameter.ValueY = 0;
			}
		}

		/// <summary>
		/// Toggles P2 between the Range entries whose Value is 1 and 0, taking
		/// LinearizationIsActive (P2 above 0) as the current state. Example: if P2 is at 1,
		/// activate is false and the entry with Value 0 is assigned. The cast and First() throw if
		/// P2 is not a RangeParameterModel or its range lacks the wanted entry.
		/// </summary>
		private void OnActivateLinearization()
		{
			if (Model.Parameters.Any(x => x.Name == "P2"))
			{
				var activate = !LinearizationIsActive;
				Model.Parameters.First(x => x.Name == "P2").Value = ((RangeParameterModel)Model.Parameters.First(x => x.Name == "P2")).Range.First(x => x.Value == (activate ? 1 : 0));
				OnPropertyChanged(() => LinearizationIsActive);
			}
		}

		/// <summary>
		/// Write permission for P2 in the current program mode; Service mode also requires P2 to
		/// belong to the state machine's customer area. If P2 is not shown, the result is false.
		/// The rule matches GetParameterPermission(P2) == read_write, written out per mode.
		/// </summary>
		private bool CanSeeActivateLinearization
		{
			get
			{
				var param = Model.Parameters.FirstOrDefault(x => x.Name == "P2");

				if (param == null)
				{
					return false;
				}

				if (StateMachine.ProgramMode == ProgramMode.Developer && param.DeveloperPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}

				if (StateMachine.ProgramMode == ProgramMode.Service && param.ServicePermission == GalraViaRightsEnum.read_write && param.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId))
				{
					return true;
				}
				if (StateMachine.ProgramMode == ProgramMode.Expert && param.ExpertPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}
				if (StateMachine.ProgramMode == ProgramMode.Normal && param.UserPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Assigns the Range entry whose Value is 1. If the range has no such entry, FirstOrDefault
		/// assigns the element type's default.
		/// </summary>
		private void OnWriteOnly(WriteOnlyParameterModel obj)
		{
			obj.Value = obj.Range.FirstOrDefault(x => x.Value == 1);
		}

		/// <summary>
		/// True when the page has at least one parameter and every shown parameter has the same
		/// ParameterGroup as the first one. The ControlType getter re-announces this property each
		/// time it is read.
		/// </summary>
		public bool ShowBackButton
		{
			get { return Model.Parameters.Count > 0 && Model.Parameters.All(x => x.ParameterGroup == Model.Parameters[0].ParameterGroup); }
		}

		/// <summary>
		/// Opens the range-string overlay with the parameter, its range, and the
		/// NamedValue&lt;string&gt; property names to use for value, name and extra text. Those
		/// names come from lambda expressions rather than string literals. The chosen entry comes
		/// back through SetLastCondion, which assigns it as the parameter's Value.
		/// </summary>
		private void OnRangeString(RangeStringParameterModel model)
		{
			Request<BaseOverlays.RangeStringParameterOverlay>(
				new System.Action<RangeStringParameterModel, NamedValue<string>>(SetLastCondion),
				model,
				model.Range,
				LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.Value),
				LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.Name),
				LinqAnalyzer.GetPropertyName<NamedValue<string>>(x => x.AdditionalText));
		}

		private void SetLastCondion(RangeStringParameterModel model, NamedValue<string> value)

		{
			model.Value = value;
		}

		/// <summary>
		/// Sends the amplitude, offset, frequency and invert flag held by the state machine to
		/// whichever communication facade is active. The command is enabled only while
		/// IsSignalGeneratorEnabled holds.
		/// </summary>
		private void OnSignalGeneratorCommand()
		{
			CommunicationFacadeSwitcher.CommunicationFacade.SignalGenerator(StateMachine.Amplitude, StateMachine.Offset, StateMachine.Frequency, StateMachine.Invert);
		}

		/// <summary>
		/// Also called from the timer handler after dynamic values are copied, so it can run on a
		/// thread-pool thread.
		/// </summary>
		public void ParametersRefreshed()
		{
			Model.ParametersRefreshed();
		}

		/// <summary>
		/// Subscribes to the state machine's mode and signal generator events and applies the E17
		/// rule once. Dispose removes the two subscriptions made here.
		/// </summary>
		public override void InitializeComplete()
		{
			base.InitializeComplete();
			RegisterEvents();
			SetParameterE17DisabledStatus();
		}

		/// <summary>
		/// Rebuilds Model from scratch in this order: a fresh DevicePageModel, the default tab, the
		/// control parameters, the filtered display parameters, the linearization sub groups and,
		/// for ControlLoopTwo, the button set. It runs again on every tab change, so each step must
		/// tolerate repeated runs on the same parameter instances.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			ResetModel(new DevicePageModel());

			// With tabs and no tab chosen yet, the default is the sub group of D11 if the file has
			// it, otherwise D31, because D11 sorts first. With neither, the selection stays 0,
			// which ShouldParameterBeDisplayed treats as no tab filter.
			if (LinearizationHasTabs && LinearizationSwitcherSelection == 0)
			{
				var tabSelection = StateMachine.ParameterFile.Parameters.OrderBy(x => x.Name).FirstOrDefault(x => x.Name == "D11" || x.Name == "D31");

				LinearizationSwitcherSelection = tabSelection?.ParameterSubGroup.ID ?? 0;
			}

			foreach (var parameter in _controlParameters)
			{
				Model.ControlParameters.Add(parameter);
			}

			foreach (var parameter in _displayParameters)
			{
				// The handler is attached on every Initialize. The parameter instances are kept
				// across calls, so any earlier subscription is removed first.
				parameter.PropertyChanged -= OnListPropertyChanged;
				parameter.PropertyChanged += OnListPropertyChanged;

				if (ShouldParameterBeDisplayed(parameter))
				{
					Model.Parameters.Add(parameter);
				}
			}

			// One sub group per D11 or D31 in the file, in file order. These become the tab names
			// in LinearizationTabGroups. Because the model was reset above, repeated calls do not
			// duplicate them.
			var temp = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "D11" || x.Name == "D31").Select(x => x.ParameterSubGroup).ToList();
			foreach (var parameterSubGroup in temp)
			{
				Model.ParameterSubGroups.Add(parameterSubGroup);
			}

			// ControlType is read only after Model.Parameters is filled, because it is derived
			// from the first shown parameter. The getter also has side effects: it fills the PZD
			// name table, the graph points and the ShowBackButton notification.
			if (ControlType == GalraVia.Shared.Enums.ControlType.ControlLoopTwo)
			{
				Model.DeviceButtonMinMax = GetDeviceButton(GalraVia.Shared.Enums.ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
				Model.DeviceButtonDemandValueGenerator = GetDeviceButton(GalraVia.Shared.Enums.ControlType.MinMax, "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");

				Model.ButtonH18 = GetParameterButton("H18", "/Resources/Images/ParameterImages/IFenster.svg");
				Model.ButtonH1 = GetParameterButton("H1", "/Resources/Images/ParameterImages/Verstaerkung.svg");
				Model.ButtonH17 = GetParameterButton("H17", "/Resources/Images/ParameterImages/IVerstaerkung.svg");
				// Only the H17, DT1 and H24 buttons are switched to Active here. The other buttons
				// keep the mode GetParameterButton gave them.
				Model.ButtonH17.Mode = DeviceButtonMode.Active;
				Model.ButtonH19 = GetParameterButton("H19", "/Resources/Images/ParameterImages/Anteilsbegrenzung.svg");
				Model.ButtonH2 = GetParameterButton("H2", "/Resources/Images/ParameterImages/Anteilsbegrenzung.svg");
				Model.ButtonDT1 = GetParameterButton("DT1", "/Resources/Images/ParameterImages/Dt1Glied.svg");
				Model.ButtonDT1.Mode = DeviceButtonMode.Active;
				Model.ButtonH25 = GetParameterButton("H25", "/Resources/Images/ParameterImages/Ringspeicher.svg");
				Model.ButtonH24 = GetParameterButton("H24", "/Resources/Images/ParameterImages/Geregelt.svg");
				Model.ButtonH24.Mode = DeviceButtonMode.Active;
				Model.ButtonH28 = GetParameterButton("H28", "/Resources/Images/ParameterImages/Anteilsbegrenzung.svg");
				// Run once for H24 so the other ControlLoopTwo parameters start with the enabled
				// state IsRuled implies, not only after H24 is edited. A null argument, when H24
				// is not shown, does nothing.
				OnControlLoopTwoChanged(Model.Parameters.Where(x => x.Name == "H24").FirstOrDefault());
			}
		}

		private void RegisterEvents()
		{
			StateMachine.ProgramModeChanged += OnProgramModeChanged;
			StateMachine.SignalGeneratorStateChanged += OnSignalGeneratorStateChanged;
		}

		private void OnSignalGeneratorStateChanged(object sender, System.EventArgs e)
		{
			OnPropertyChanged(() => IsSignalGeneratorRunning);
		}

		/// <summary>
		/// Only IsExpertMode is re-announced. The shown parameter set and the permission-based
		/// properties are not rebuilt when the mode changes.
		/// </summary>
		private void OnProgramModeChanged(object sender, System.EventArgs eventArgs)
		{
			OnPropertyChanged(() => IsExpertMode);
		}

		protected override void Dispose(bool isDisposing)
		{
			base.Dispose(isDisposing);
			StateMachine.ProgramModeChanged -= OnProgramModeChanged;
			StateMachine.SignalGeneratorStateChanged -= OnSignalGeneratorStateChanged;
		}

		/// <summary>
		/// Visibility is decided in this order. First the linearization tab filter, then the
		/// A2-based half hiding on ControlLoop modules. Then ShouldDisplay-in-settings parameters
		/// are hidden. Finally the permission of the current program mode is checked, and read_only
		/// or read_write shows the parameter. Permission none or a mode not listed hides it.
		/// </summary>
		private bool ShouldParameterBeDisplayed(ParameterModel parameter)
		{
			// With a tab selected, a ControlLoop parameter that belongs to another sub group is
			// hidden. Parameters without a sub group pass this check.
			if (parameter.ParameterGroup?.ControlType == GalraVia.Shared.Enums.ControlType.ControlLoop && LinearizationSwitcherSelection != 0 && parameter.ParameterSubGroup != null && parameter.ParameterSubGroup.ID != LinearizationSwitcherSelection)
            {
				return false;
            }

			if (parameter.ParameterGroup?.ControlType == GalraVia.Shared.Enums.ControlType.ControlLoop && StateMachine?.ParameterFile?.Module?.ModuleType == GalraVia.Shared.Enums.ModuleType.ControlLoop && parameter.ParameterSubGroup != null)
			{
				// The number after the first character picks the half. Below 31 is hidden when A2
				// is 1, and above 30 is hidden when A2 is 2. Example: D25 with A2 = 1 is hidden,
				// while D35 with A2 = 1 stays. int.Parse throws if the rest of the name is not a
				// number, and A2 must exist in the file.
				if (int.Parse(parameter.Name.Trim().Substring(1)) < 31 && ((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2").Value).Value == 1)
				{
					return false;
				}
				if (int.Parse(parameter.Name.Trim().Substring(1)) > 30 && ((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2").Value).Value == 2)
				{
					return false;
				}
			}

			// Parameters flagged ShowInSettings never appear on this page, whatever their
			// permission.
			if (parameter.ShowInSettings)
			{
				return false;
			}

			if (StateMachine.ProgramMode == ProgramMode.Developer)
			{
				if (parameter.DeveloperPermission == GalraViaRightsEnum.read_only || parameter.DeveloperPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}
			}

			if (StateMachine.ProgramMode == ProgramMode.Service)
			{
				if (parameter.ServicePermission == GalraViaRightsEnum.read_only || parameter.ServicePermission == GalraViaRightsEnum.read_write)
				{
					// Service mode also needs the parameter to belong to the state machine's
					// current customer area.
					if (parameter.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId))
					{
						return true;
					}
				}
			}

			if (StateMachine.ProgramMode == ProgramMode.Expert)
			{
				if (parameter.ExpertPermission == GalraViaRightsEnum.read_only || parameter.ExpertPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}
			}

			if (StateMachine.ProgramMode == ProgramMode.Normal)
			{
				if (parameter.UserPermission == GalraViaRightsEnum.read_only || parameter.UserPermission == GalraViaRightsEnum.read_write)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Handles PropertyChanged from every watched parameter. On Value it re-applies the E17
		/// rule and lets each feature handler raise its own notifications; each handler ignores
		/// other groups. It then redraws the graph, writes the edit through to the file and raises
		/// the state machine's change event. On HasDifferentValues it re-announces
		/// IsSignalGeneratorEnabled and asks the owner to refresh.
		/// </summary>
		private void OnListPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Value")
			{
				SetParameterE17DisabledStatus();

				OnScalingListPropertyChanged(sender as ParameterModel);
				OnFeedbackScalingListPropertyChanged(sender as ParameterModel);
				OnMinMaxListPropertyChanged(sender as ParameterModel);
				OnRampListPropertyChanged(sender as ParameterModel);
				OnPZDRampListPropertyChanged(sender as ParameterModel);
				OnOffsetListPropertyChanged(sender as ParameterModel);
				OnControlLoopTwoChanged(sender as ParameterModel);
				UpdateLinearizationGraphPoints();

				// The page shows clones: an edit is applied to the file's own parameter, which the
				// send, the traffic light and the dynamic update read. The dynamic refresh copies
				// the other way and is not an edit.
				var edited = sender as ParameterModel;
				var fileParameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.ID == edited?.ID);
				// The identity test skips the write when the page holds the file's own instance
				// instead of a clone, so a value is not assigned to itself.
				if (!_isCopyingDynamicParameters && fileParameter != null && fileParameter != edited)
				{
					fileParameter.Value = edited.Value;
				}

				// Raised for every Value change, including copies made by the dynamic refresh, not
				// only for user edits.
				StateMachine.TriggerParameterChanged(null, null);

				if (sender is ParameterModel)
				{
					ParameterModel pm = sender as ParameterModel;

					// Setting A10 to 0 zeroes the stored signal generator amplitude, offset and
					// frequency. DataValue is compared with the string "0", and the change is
					// announced as the whole StateMachine property.
					if (pm.Name == "A10" && pm.DataValue.Equals("0"))
					{
						StateMachine.Amplitude = 0;
						StateMachine.Offset = 0;
						StateMachine.Frequency = 0;
						OnPropertyChanged(() => StateMachine);
					}
				}
			}
			else if (e.PropertyName == "HasDifferentValues")
			{
				OnPropertyChanged(() => IsSignalGeneratorEnabled);
				OnRefresh();
			}
		}

		/// <summary>
		/// Builds the graph from shown LinearParameterModel parameters whose name starts with D in
		/// any case, excluding D10. They are ordered by the number left after removing "D".
		/// Example: D12, D2 and D11 sort as 2, 11, 12, where a string sort would give D11, D12, D2.
		/// Each point is (ValueX, ValueY), and the change is announced once at the end.
		/// </summary>
		private void UpdateLinearizationGraphPoints()
		{
			LinearizationGraphPoints = null;
			LinearizationGraphPoints = new List<System.Windows.Point>();
			foreach (var point in Model.Parameters.Where(x => x.Name.ToUpper().StartsWith("D") && !x.Name.ToUpper().Equals("D10") && x.GetType() == typeof(LinearParameterModel)).OrderBy(x => int.Parse(x.Name.Replace("D", ""))).Select(x => new System.Windows.Point() { X = ((LinearParameterModel)x).ValueX, Y = ((LinearParameterModel)x).ValueY }))
			{
				LinearizationGraphPoints.Add(point);
			}
			OnPropertyChanged(() => LinearizationGraphPoints);
		}

		private void OnCancel()
		{
			ActionRequested.Invoke(this, new ActionRequestedEventArgs(ActionType.Close));
		}

		/// <summary>
		/// Resets the named parameter to its loaded value through ResetParameterValue. A null or
		/// empty name is ignored.
		/// </summary>
		private void OnDoubleClickCommand(string parameterName)
		{
			if (parameterName != null && !string.IsNullOrEmpty(parameterName))
			{
				ResetParameterValue(parameterName);
			}
		}

		private void OnChangeControlType(GalraVia.Shared.Enums.ControlType controlType)
		{
			ControlTypeChangeRequested.Invoke(this, new ControlTypeChangeRequestedEventArgs(controlType));
		}

		private void OnRefresh()
		{
			ActionRequested.Invoke(this, new ActionRequestedEventArgs(ActionType.Refresh));
		}

		#region Commands

		/// <summary>
		/// The commands are static properties, so every instance sees the same command objects.
		/// Each instance binds its own handlers in RegisterCommands.
		/// </summary>
		public static ICommand CancelCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand DoubleClickCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand ChangeControlTypeCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand SignalGeneratorCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand RangeStringParameterGroupCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand WriteOnlyParameterGroupCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand ActivateLinearizationCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand LoadLinearizationCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand SaveLinearizationCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand ClearLinearizationCommand
		{
			get { return GetResource<ICommand>(); }
		}

		public static ICommand ChangeLinearParameterGroupCommand
		{
			get { return GetResource<ICommand>(); }
		}

		#endregion Commands

		#region Properties

		/// <summary>
		/// Every mode except Normal counts here, including Developer and Service.
		/// </summary>
		public bool IsExpertMode
		{
			get { return StateMachine.ProgramMode == ProgramMode.Expert || StateMachine.ProgramMode == ProgramMode.Developer || StateMachine.ProgramMode == ProgramMode.Service; }
		}

		public bool IsSignalGeneratorRunning
		{
			get { return StateMachine.IsSignalGeneratorRunning; }
		}

		public ModuleType? ModuleType
		{
			get { return StateMachine.ParameterFile.Module.ModuleType; }
		}

		public ProgramMode ProgramMode
		{
			get { return StateMachine.ProgramMode; }
		}

		/// <summary>
		/// Developer mode always gets the Generic page. Otherwise the result is the group type of
		/// the first shown parameter, or Generic when that parameter has no group or its type is
		/// not in the list. Reading the getter has side effects: for PZDRamp it fills the PZD name
		/// table, for ControlLoop it rebuilds LinearizationGraphPoints in page order without
		/// announcing them, and it always announces ShowBackButton.
		/// </summary>
		public GalraVia.Shared.Enums.ControlType ControlType
		{
			get
			{
				if (StateMachine.ProgramMode == ProgramMode.Developer)
				{
					return GalraVia.Shared.Enums.ControlType.Generic;
				}

				var controlTypes = new List<GalraVia.Shared.Enums.ControlType> { GalraVia.Shared.Enums.ControlType.MinMax, GalraVia.Shared.Enums.ControlType.CurrentMinMax, GalraVia.Shared.Enums.ControlType.VoltageMinMax, GalraVia.Shared.Enums.ControlType.Offset, GalraVia.Shared.Enums.ControlType.ValveStart, GalraVia.Shared.Enums.ControlType.Ramps, GalraVia.Shared.Enums.ControlType.KickdownTime, GalraVia.Shared.Enums.ControlType.QuickexhastTime, GalraVia.Shared.Enums.ControlType.PZDRamp, GalraVia.Shared.Enums.ControlType.EmergencyTime, GalraVia.Shared.Enums.ControlType.FlowTime, GalraVia.Shared.Enums.ControlType.Scaling, GalraVia.Shared.Enums.ControlType.FeedbackScaling, GalraVia.Shared.Enums.ControlType.ControlLoop, GalraVia.Shared.Enums.ControlType.ControlLoopTwo };

				var firstParameter = Model.Parameters.Select(x => x.ParameterGroup?.ControlType ?? GalraVia.Shared.Enums.ControlType.Generic)
													.FirstOrDefault();

				if (!controlTypes.Contains(firstParameter))
				{
					return GalraVia.Shared.Enums.ControlType.Generic;
				}

				if (firstParameter == GalraVia.Shared.Enums.ControlType.PZDRamp)
				{
					SetPZDRampParameters();
				}
				else if (firstParameter == GalraVia.Shared.Enums.ControlType.ControlLoop)
				{
					LinearizationGraphPoints = new List<System.Windows.Point>();
					foreach (var point in Model.Parameters.Where(x => x.Name.ToUpper().StartsWith("D") && !x.Name.ToUpper().Equals("D10") && x.GetType() == typeof(LinearParameterModel)).Select(x => new System.Windows.Point() { X = ((LinearParameterModel)x).ValueX, Y = ((LinearParameterModel)x).ValueY }))
					{
						LinearizationGraphPoints.Add(point);
					}
				}

				OnPropertyChanged(() => ShowBackButton);

				return firstParameter;
			}
		}

		/// <summary>
		/// Fills the slot-to-name table used by the PZD value and name properties. The table is
		/// created once and then refilled by device code, compared in lower case and trimmed. With
		/// "c00" and "g00" channels 5 and 6 are dropped. RampFunction (E22) picks the names: 0
		/// gives the shared S5 to S8 to every channel, and any other value gives a channel its own
		/// S11 to S16 plus S17.
		/// </summary>
		private void SetPZDRampParameters()
        {
			if (PZDRampParamaterNames == null)
			{
				PZDRampParamaterNames = new PZDRampParamaterNames();
				PZDRampParamaterNames.ChannelPZD = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel1 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel2 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel3 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel4 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel5 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel6 = new PZDRampChannelParamaterNames();
			}

			// Example for "c00": with E22 = 0, Channel2 gets S5, S6, S7, S8. With E22 = 1 it gets
			// S12, S17, S12, S17, and ChannelPZD gets S17 in every slot.
			if (StateMachine?.ParameterFile?.DeviceCode?.ToLower().Trim() == "c00")
			{
				PZDRampParamaterNames.Channel5 = null;
				PZDRampParamaterNames.Channel6 = null;

				PZDRampParamaterNames.ChannelPZD.Value1 = RampFunction == 0 ? "S5" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value3 = RampFunction == 0 ? "S7" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value4 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.ChannelPZD.IsHalfGraph = false;

				PZDRampParamaterNames.Channel1.Value1 = RampFunction == 0 ? "S5" : "S11";
				PZDRampParamaterNames.Channel1.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel1.Value3 = RampFunction == 0 ? "S7" : "S11";
				PZDRampParamaterNames.Channel1.Value4 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel1.IsHalfGraph = false;

				PZDRampParamaterNames.Channel2.Value1 = RampFunction == 0 ? "S5" : "S12";
				PZDRampParamaterNames.Channel2.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel2.Value3 = RampFunction == 0 ? "S7" : "S12";
				PZDRampParamaterNames.Channel2.Value4 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel2.IsHalfGraph = false;

				PZDRampParamaterNames.Channel3.Value1 = RampFunction == 0 ? "S5" : "S13";
				PZDRampParamaterNames.Channel3.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel3.Value3 = RampFunction == 0 ? "S7" : "S13";
				PZDRampParamaterNames.Channel3.Value4 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel3.IsHalfGraph = false;

				PZDRampParamaterNames.Channel4.Value1 = RampFunction == 0 ? "S5" : "S14";
				PZDRampParamaterNames.Channel4.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel4.Value3 = RampFunction == 0 ? "S7" : "S14";
				PZDRampParamaterNames.Channel4.Value4 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel4.IsHalfGraph = false;
			}
			else if (StateMachine?.ParameterFile?.DeviceCode?.ToLower().Trim() == "g00")
			{
				// This is the only branch that sets IsHalfGraph to true, and it assigns only
				// Value1 and Value2 of each channel.
				PZDRampParamaterNames.Channel5 = null;
				PZDRampParamaterNames.Channel6 = null;

				PZDRampParamaterNames.ChannelPZD.Value1 = RampFunction == 0 ? "S5" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.ChannelPZD.IsHalfGraph = true;

				PZDRampParamaterNames.Channel1.Value1 = RampFunction == 0 ? "S5" : "S11";
				PZDRampParamaterNames.Channel1.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel1.IsHalfGraph = true;

				PZDRampParamaterNames.Channel2.Value1 = RampFunction == 0 ? "S5" : "S12";
				PZDRampParamaterNames.Channel2.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel2.IsHalfGraph = true;

				PZDRampParamaterNames.Channel3.Value1 = RampFunction == 0 ? "S5" : "S13";
				PZDRampParamaterNames.Channel3.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel3.IsHalfGraph = true;

				PZDRampParamaterNames.Channel4.Value1 = RampFunction == 0 ? "S5" : "S14";
				PZDRampParamaterNames.Channel4.Value2 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel4.IsHalfGraph = true;
			}
			else
			{
				// Channels 5 and 6 are recreated on every call. Here the first pair of slots uses
				// S7 and S8 and the second uses S5 and S6, the reverse of the "c00" order. Example
				// with E22 = 1: Channel5 gets S15, S17, S15, S17.
				PZDRampParamaterNames.Channel5 = new PZDRampChannelParamaterNames();
				PZDRampParamaterNames.Channel6 = new PZDRampChannelParamaterNames();

				PZDRampParamaterNames.ChannelPZD.Value1 = RampFunction == 0 ? "S7" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value3 = RampFunction == 0 ? "S5" : "S17";
				PZDRampParamaterNames.ChannelPZD.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.ChannelPZD.IsHalfGraph = false;

				PZDRampParamaterNames.Channel1.Value1 = RampFunction == 0 ? "S7" : "S11";
				PZDRampParamaterNames.Channel1.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel1.Value3 = RampFunction == 0 ? "S5" : "S11";
				PZDRampParamaterNames.Channel1.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel1.IsHalfGraph = false;

				PZDRampParamaterNames.Channel2.Value1 = RampFunction == 0 ? "S7" : "S12";
				PZDRampParamaterNames.Channel2.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel2.Value3 = RampFunction == 0 ? "S5" : "S12";
				PZDRampParamaterNames.Channel2.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel2.IsHalfGraph = false;

				PZDRampParamaterNames.Channel3.Value1 = RampFunction == 0 ? "S7" : "S13";
				PZDRampParamaterNames.Channel3.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel3.Value3 = RampFunction == 0 ? "S5" : "S13";
				PZDRampParamaterNames.Channel3.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel3.IsHalfGraph = false;

				PZDRampParamaterNames.Channel4.Value1 = RampFunction == 0 ? "S7" : "S14";
				PZDRampParamaterNames.Channel4.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel4.Value3 = RampFunction == 0 ? "S5" : "S14";
				PZDRampParamaterNames.Channel4.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel4.IsHalfGraph = false;

				PZDRampParamaterNames.Channel5.Value1 = RampFunction == 0 ? "S7" : "S15";
				PZDRampParamaterNames.Channel5.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel5.Value3 = RampFunction == 0 ? "S5" : "S15";
				PZDRampParamaterNames.Channel5.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel5.IsHalfGraph = false;

				PZDRampParamaterNames.Channel6.Value1 = RampFunction == 0 ? "S7" : "S16";
				PZDRampParamaterNames.Channel6.Value2 = RampFunction == 0 ? "S8" : "S17";
				PZDRampParamaterNames.Channel6.Value3 = RampFunction == 0 ? "S5" : "S16";
				PZDRampParamaterNames.Channel6.Value4 = RampFunction == 0 ? "S6" : "S17";
				PZDRampParamaterNames.Channel6.IsHalfGraph = false;
			}
		}

		/// <summary>
		/// Maps the edited parameter, by Name or IO-Link id, to the min/max property to
		/// re-announce. The overlap switch re-announces both minimums, their enable flags and
		/// SymmetryMode, because all of them depend on it.
		/// </summary>
		private void OnMinMaxListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null)
			{
				if (model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.MinMax || model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.CurrentMinMax || model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.VoltageMinMax)
				{
					if (model.Name == "P3" || model.IOLinkId == "V_MAX_A_Channel")
					{
						OnPropertyChanged(() => MaxAChannel);
					}

					if (model.Name == "P4" || model.IOLinkId == "V_MAX_B_Channel")
					{
						OnPropertyChanged(() => MaxBChannel);
					}

					if (model.Name == "P7" || model.IOLinkId == "V_MIN_A_Channel")
					{
						OnPropertyChanged(() => MinAChannel);
					}

					if (model.Name == "P8" || model.IOLinkId == "V_MIN_B_Channel")
					{
						OnPropertyChanged(() => MinBChannel);
					}

					if (model.IOLinkId == "V_MIN_Overlap_Comp_On_Off")
					{
						OnPropertyChanged(() => MinAChannel);
						OnPropertyChanged(() => MinBChannel);
						OnPropertyChanged(() => IsMinAChannelEnabled);
						OnPropertyChanged(() => IsMinBChannelEnabled);
						OnPropertyChanged(() => SymmetryMode);
					}
				}
			}
		}

		/// <summary>
		/// Both scaling values are re-announced because P20 appears in the lookups of both
		/// ScalingValue and FeedbackScalingValue.
		/// </summary>
		private void OnScalingListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null && model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.Scaling)
			{
				if (model.IOLinkId == "V_Demand_Signal_Analog_Factorisation" || model.Name == "P20" || model.Name == "E86")
				{
					OnPropertyChanged(() => ScalingValue);
					OnPropertyChanged(() => FeedbackScalingValue);
				}
			}
		}

		/// <summary>
		/// Same reason as for scaling: P20 is shared, so a change here can move ScalingValue too.
		/// </summary>
		private void OnFeedbackScalingListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null && model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.FeedbackScaling)
			{
				if (model.Name == "H22" || model.Name == "P20" || model.Name == "O24")
				{
					OnPropertyChanged(() => FeedbackScalingValue);
					OnPropertyChanged(() => ScalingValue);
				}
			}
		}

		/// <summary>
		/// Takes the first shown parameter whose Name or IOLinkId is in names. Page order decides,
		/// not the order of names. Returns its DisplayedValue, or 0 when nothing matches, the match
		/// is not a NumberParameterModel, or it has no displayed value. Example: with names P20 and
		/// E86 on a page listing E86 before P20, the result is E86's value.
		/// </summary>
		private double GetNumberParameterValue(params string[] names)
		{
			double result = 0;

			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				if (parameter.DisplayedValue.HasValue)
				{
					result = (double)parameter.DisplayedValue;
				}
			}

			return result;
		}

		private double GetSelectionParameterValue(params string[] names)
		{
			double result = 0;

			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				if (parameter.DisplayedValue.HasValue)
				{
					result = (double)parameter.DisplayedValue;
				}
			}

			return result;
		}

		/// <summary>
		/// Null unless the match is a NumberParameterModel with UseIOLinkFormat set. The scaling
		/// and offset setters round only when this is not null.
		/// </summary>
		private IOLinkDisplayFormatsEnum? GetNumberParameterDisplayFormat(params string[] names)
		{
			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null && parameter.UseIOLinkFormat)
			{
				return parameter.IOLinkDisplayFormat;
			}

			return null;
		}

		/// <summary>
		/// Returns 0 when no NumberParameterModel matches. The multiplicator properties divide by
		/// this value.
		/// </summary>
		private double GetNumberParameterMaxValue(params string[] names)
		{
			double result = 0;

			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				result = parameter.Maximum;
			}

			return result;
		}

		private double GetNumberParameterMinValue(params string[] names)
		{
			double result = 0;

			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				result = parameter.Minimum;
			}

			return result;
		}

		/// <summary>
		/// True when the first shown parameter with one of the IO-Link ids is a RangeParameterModel
		/// whose displayed entry name contains "off" in lower case. Example: an entry named "Off"
		/// gives true. A missing parameter or a null name gives false.
		/// </summary>
		private bool GetIsSymmetryModeValue(params string[] ioLinkIds)
		{
			var isSymmetryMode = (Model.Parameters.Where(x => ioLinkIds.Contains(x.IOLinkId))
													.FirstOrDefault() as RangeParameterModel)?.DisplayedValue?.Name?.ToLower().Contains("off");

			return isSymmetryMode ?? false;
		}

		/// <summary>
		/// Sets DisplayedValue on the first matching NumberParameterModel. When nothing matches,
		/// the value is dropped.
		/// </summary>
		private void SetNumberParameterValue(double value, params string[] names)
		{
			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				parameter.DisplayedValue = value;
			}
		}

		/// <summary>
		/// Restores DisplayedValue as LoadedValue divided by Multiplicator, with a Multiplicator of
		/// 0 treated as 1 to avoid dividing by zero. Example: LoadedValue 250 with Multiplicator 10
		/// gives 25. Unlike the other lookups, this one matches on Name only.
		/// </summary>
		private void ResetParameterValue(params string[] names)
		{
			var parameter = Model.Parameters.Where(x => names.Contains(x.Name))
													.FirstOrDefault() as NumberParameterModel;

			if (parameter != null)
			{
				parameter.DisplayedValue = parameter.LoadedValue / (parameter.Multiplicator == 0 ? 1 : parameter.Multiplicator);
			}
		}

		/// <summary>
		/// Same per-mode rule as GetParameterPermission, but the lookup is by Name or IO-Link id
		/// and the answer is a bool. Only read_write counts; a missing parameter or an unlisted
		/// mode gives false.
		/// </summary>
		private bool GetParameterWritePermission(params string[] names)
		{
			var item = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault();

			if (item != null)
			{
				GalraViaRightsEnum permision = GalraViaRightsEnum.none;
				if (StateMachine.ProgramMode == ProgramMode.Developer)
				{
					permision = item.DeveloperPermission;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Expert)
				{
					permision = item.ExpertPermission;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Service)
				{
					permision = item.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId) ? item.ServicePermission : GalraViaRightsEnum.none;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Normal)
				{
					permision = item.UserPermission;
				}

				return permision == GalraViaRightsEnum.read_write;
			}

			return false;
		}

		/// <summary>
		/// Picks the permission column for the current program mode. In Service mode a parameter
		/// outside the customer area yields none, and a null item or an unlisted mode also yields
		/// none.
		/// </summary>
		private GalraViaRightsEnum GetParameterPermission(ParameterModel item)
		{
			GalraViaRightsEnum result = GalraViaRightsEnum.none;
			if (item != null)
			{
				if (StateMachine.ProgramMode == ProgramMode.Developer)
				{
					result = item.DeveloperPermission;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Expert)
				{
					result = item.ExpertPermission;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Service)
				{
					result = item.ShouldDisplayInCustomerArea(StateMachine.CustomerAreaId) ? item.ServicePermission : GalraViaRightsEnum.none;
				}
				else if (StateMachine.ProgramMode == ProgramMode.Normal)
				{
					result = item.UserPermission;
				}
			}

			return result;
		}

		#region Control Loop - Min / Max

		/// <summary>
		/// Each name property returns the Name of the first shown parameter that matches either a
		/// name or an IO-Link id, so the label shows whichever parameter the device actually has.
		/// The result is null when neither is present.
		/// </summary>
		public string MaxAChannelName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P3", "V_MAX_A_Channel"); }
		}

		public string MinAChannelName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P7", "V_MIN_A_Channel"); }
		}

		public string MaxBChannelName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P4", "V_MAX_B_Channel"); }
		}

		public string MinBChannelName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P8", "V_MIN_B_Channel"); }
		}

		public string OffsetName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P1", "V_Offset_Adjustment"); }
		}

		public string ScalingName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("P20", "E86", "V_Demand_Signal_Analog_Factorisation"); }
		}

		public string FeedbackScalingName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("H22", "P20", "O24"); }
		}

		/// <summary>
		/// Matches on Name or IOLinkId but always returns Name; page order decides between several
		/// matches.
		/// </summary>
		private string GetParameterNameIfNameOrIOLinkIdIsPresent(params string[] namesAndIoLinkIds)
		{
			return Model.Parameters.Where(x => namesAndIoLinkIds.Contains(x.Name) || namesAndIoLinkIds.Contains(x.IOLinkId))
													.Select(x => x.Name)
													.FirstOrDefault();
		}

		/// <summary>
		/// Labels for the slider ends, formatted as " = &lt;value&gt; %". The B-channel labels put
		/// a minus sign before the number; for example, a P4 minimum of 10 gives " = -10 %". A
		/// missing parameter shows 0.
		/// </summary>
		public string MaxAChannelMinValueLabel
		{
			get
			{
				return " = " + GetNumberParameterMinValue("P3", "V_MAX_A_Channel").ToString() + " %";
			}
		}

		public string MinAChannelMinValueLabel
		{
			get
			{
				return " = " + GetNumberParameterMinValue("P7", "V_MIN_A_Channel").ToString() + " %";
			}
		}

		public string MaxBChannelMinValueLabel
		{
			get
			{
				return " = -" + GetNumberParameterMinValue("P4", "V_MAX_B_Channel").ToString() + " %";
			}
		}

		public string MinBChannelMinValueLabel
		{
			get
			{
				return " = -" + GetNumberParameterMinValue("P8", "V_MIN_B_Channel").ToString() + " %";
			}
		}

		public string MaxAChannelMaxValueLabel
		{
			get
			{
				return " = " + GetNumberParameterMaxValue("P3", "V_MAX_A_Channel").ToString() + " %";
			}
		}

		public string MinAChannelMaxValueLabel
		{
			get
			{
				return " = " + GetNumberParameterMaxValue("P7", "V_MIN_A_Channel").ToString() + " %";
			}
		}

		public string MaxBChannelMaxValueLabel
		{
			get
			{
				return " = -" + GetNumberParameterMaxValue("P4", "V_MAX_B_Channel").ToString() + " %";
			}
		}

		public string MinBChannelMaxValueLabel
		{
			get
			{
				return " = -" + GetNumberParameterMaxValue("P8", "V_MIN_B_Channel").ToString() + " %";
			}
		}

		public bool IsIOLinkDevice
		{
			get
			{
				return StateMachine.ParameterFile?.IsIOLinkDevice ?? false;
			}
		}

		/// <summary>
		/// Reading this getter also sets IsDisabled on both V_MIN channel parameters to the result,
		/// so the getter is what keeps them locked. MinAChannel, MinBChannel, their enable flags
		/// and the overlap-switch notification all read it.
		/// </summary>
		public bool SymmetryMode
		{
			get
			{
				bool result = GetIsSymmetryModeValue("V_MIN_Overlap_Comp_On_Off");

				if (Model.Parameters.Any(x => x.IOLinkId == "V_MIN_A_Channel"))
				{
					 Model.Parameters.Where(x => x.IOLinkId == "V_MIN_A_Channel").FirstOrDefault().IsDisabled = result;
                }

				if (Model.Parameters.Any(x => x.IOLinkId == "V_MIN_B_Channel"))
				{
					Model.Parameters.Where(x => x.IOLinkId == "V_MIN_B_Channel").FirstOrDefault().IsDisabled = result;
				}

				return result;
			}
		}

        #endregion Control Loop - Min / Max

        #region Control Loop - Linearization

        /// <summary>
        /// True for the listed module types. For MagnetsAndPressures it depends on the device code
        /// in lower case, and any other module or a missing module gives false.
        /// </summary>
        public bool ShowFullLinearizationGraph
        {
			get
			{
				switch (StateMachine?.ParameterFile?.Module?.ModuleType)
				{
					case GalraVia.Shared.Enums.ModuleType.Scaling:
					case GalraVia.Shared.Enums.ModuleType.NetzInbetrieb:
					case GalraVia.Shared.Enums.ModuleType.LimitsAndDelays:
					case GalraVia.Shared.Enums.ModuleType.RampsMinMax:
					case GalraVia.Shared.Enums.ModuleType.ControlLoop:
						return true;
					case GalraVia.Shared.Enums.ModuleType.MagnetsAndPressures:
						string dc = StateMachine?.ParameterFile?.DeviceCode?.ToLower();
						if (dc == "c00" || dc == "a00" || dc == "j00" || dc == "l00")
						{
							return true;
						}
						return false;
				}

				return false;
			}
		}

		public bool FullLinearizationGraphIsUsable
        {
			get => StateMachine?.ParameterFile?.Module?.ModuleType == GalraVia.Shared.Enums.ModuleType.ControlLoop;
		}

		/// <summary>
		/// Tabs exist only on ControlLoop modules when A2 is 3. With A2 at 1 or 2,
		/// ShouldParameterBeDisplayed hides one half instead. A missing A2 gives false through the
		/// null-conditional chain.
		/// </summary>
		public bool LinearizationHasTabs
		{
			get
			{
				return StateMachine?.ParameterFile?.Module?.ModuleType == GalraVia.Shared.Enums.ModuleType.ControlLoop && ((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2")?.Value)?.Value == 3;
			}
		}

		/// <summary>
		/// P2 counts as active when its NamedValue is above 0. A null value or a missing P2 gives
		/// false.
		/// </summary>
		public bool LinearizationIsActive
        {
			get
            {
				return Model.Parameters.Any(x => x.Name == "P2" && ((NamedValue<double>)x.Value)?.Value > 0);
            }
        }

		/// <summary>
		/// ID of the sub group whose points are shown. 0 means none has been chosen, which switches
		/// off the tab filter in ShouldParameterBeDisplayed.
		/// </summary>
		public int LinearizationSwitcherSelection { get; set; }

		/// <summary>
		/// On ControlLoop modules, A2 = 1 and A2 = 2 each give a fixed header. With A2 = 3 the
		/// header follows the shown tab, judged by whether the first shown D parameter in name
		/// order is D11 or D31. Every other case returns null.
		/// </summary>
		public string LinearizationHeader
        {
			get
            {
				if (StateMachine?.ParameterFile?.Module?.ModuleType == GalraVia.Shared.Enums.ModuleType.ControlLoop)
                {
					if (((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2")?.Value)?.Value == 1)
                    {
						return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Linearization_Istwert");
                    }

					if (((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2")?.Value)?.Value == 2)
					{
						return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Linearization_Sollwert");
					}

					if (((NamedValue<double>)StateMachine?.ParameterFile?.Parameters?.FirstOrDefault(x => x.Name == "A2")?.Value)?.Value == 3)
					{	
						if (Model.Parameters.OrderBy(x => x.Name).FirstOrDefault(x => x.Name.StartsWith("D"))?.Name == "D11")
						{
							return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Linearization_Sollwert");
						}

						if (Model.Parameters.OrderBy(x => x.Name).FirstOrDefault(x => x.Name.StartsWith("D"))?.Name == "D31")
						{
							return LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Linearization_Istwert");
						}
					}
				}

				return null;
			}
        }

		public List<string> LinearizationTabGroups
        {
			get => Model.ParameterSubGroups.Select(x=>x.Name).ToList();
		}

		#endregion Control Loop - Linearization

		#region Scaling

		/// <summary>
		/// Reads and writes the displayed value of P3 or V_MAX_A_Channel. It reads 0 when neither
		/// is shown, and a set on such a page is dropped.
		/// </summary>
		public double MaxAChannel
		{
			get { return GetNumberParameterValue("P3", "V_MAX_A_Channel"); }
			set
			{
				SetNumberParameterValue(value, "P3", "V_MAX_A_Channel");
				OnPropertyChanged(() => MaxAChannel);
			}
		}

		/// <summary>
		/// The bound value is the displayed value times 1/Maximum, so the slider works on a
		/// fraction of the maximum. Example: with maximum 200 and displayed 50 the getter gives
		/// 0.25. Setting 0.5 writes 0.5 / (1/200) = 100, rounded first when the parameter uses an
		/// IO-Link display format.
		/// </summary>
		public double FeedbackScalingValue
		{
			get { return GetNumberParameterValue("H22", "P20", "O24") * FeedbackScalingValueMultiplicator; }
			set
			{
				var result = value / FeedbackScalingValueMultiplicator;
				var format = GetNumberParameterDisplayFormat("H22", "P20", "O24");

				if (format != null)
				{
					switch (format)
					{
						case IOLinkDisplayFormatsEnum.Decimal:
							result = Math.Round(result, 0);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_1:
							result = Math.Round(result, 2);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_3:
							result = Math.Round(result, 3);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_4:
							result = Math.Round(result, 4);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_2:
							result = Math.Round(result, 6);
							break;
						default:
							break;
					}
				}

				SetNumberParameterValue(result, "H22", "P20", "O24");

				OnPropertyChanged(() => FeedbackScalingValue);
			}
		}

		/// <summary>
		/// These divide the limits by 100, while FeedbackScalingValue divides by the maximum; for
		/// example, a maximum of 200 gives 2 here.
		/// </summary>
		public double FeedbackScalingMin
		{
			get { return GetNumberParameterMinValue("H22", "P20", "O24") / 100; }
		}

		public double FeedbackScalingMax
		{
			get { return GetNumberParameterMaxValue("H22", "P20", "O24") / 100; }
		}

		public double NormalizedFeedbackScalingMin
		{
			get { return GetNormalizedMinValue("H22", "P20", "O24"); }
		}

		public double NormalizedFeedbackScalingMax
		{
			get { return GetNormalizedMaxValue("H22", "P20", "O24"); }
		}

		/// <summary>
		/// Returns the smaller of Maximum and |Minimum| divided by the larger, or 1 when the
		/// minimum is 0. Example: minimum -50 and maximum 100 give 50 / 100 = 0.5. The parameter
		/// must be a NumberParameterModel on the page.
		/// </summary>
		private double GetNormalizedMaxValue(params string[] names)
		{
			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;

			var max = parameter.Maximum;
			var min = Math.Abs(parameter.Minimum);
			if (min == 0)
			{
				return 1;
			}
			return Math.Min(max, min) / Math.Max(max, min);
		}

		/// <summary>
		/// Same ratio with the sign of Minimum, or 1 when the maximum is 0. Example: minimum -50
		/// and maximum 100 give -0.5; minimum 20 and maximum 100 give 0.2.
		/// </summary>
		private double GetNormalizedMinValue(params string[] names)
		{
			var parameter = Model.Parameters.Where(x => names.Contains(x.Name) || names.Contains(x.IOLinkId))
													.FirstOrDefault() as NumberParameterModel;
			var max = parameter.Maximum;
			var min = Math.Abs(parameter.Minimum);

			if (max == 0)
			{
				return 1;
			}

			return Math.Min(max, min) / Math.Max(max, min) * ((parameter.Minimum < 0) ? -1 : 1);
		}

		/// <summary>
		/// 1 divided by the parameter's maximum. With no matching parameter the maximum reads 0,
		/// and the double division gives positive infinity.
		/// </summary>
		public double FeedbackScalingValueMultiplicator
		{
			get { return 1 / GetNumberParameterMaxValue("H22", "P20", "O24"); }
		}

		/// <summary>
		/// Same scheme as FeedbackScalingValue: the displayed value times 1/Maximum. The setter
		/// divides back and rounds by the IO-Link display format when there is one.
		/// </summary>
		public double ScalingValue
		{
			get { return GetNumberParameterValue("P20", "E86", "V_Demand_Signal_Analog_Factorisation") * ScalingValueMultiplicator; }
			set 
			{
				var result = value / ScalingValueMultiplicator;
				var format = GetNumberParameterDisplayFormat("P20", "E86", "V_Demand_Signal_Analog_Factorisation");

				if (format != null)
				{
					switch (format)
					{
						case IOLinkDisplayFormatsEnum.Decimal:
							result = Math.Round(result, 0);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_1:
							result = Math.Round(result, 2);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_3:
							result = Math.Round(result, 3);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_4:
							result = Math.Round(result, 4);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_2:
							result = Math.Round(result, 6);
							break;
						default:
							break;
					}
				}

				SetNumberParameterValue(result, "P20", "E86", "V_Demand_Signal_Analog_Factorisation");
				OnPropertyChanged(() => ScalingValue);
			}
		}

		public double ScalingMin
		{
			get { return GetNumberParameterMinValue("P20", "E86", "V_Demand_Signal_Analog_Factorisation") / 100; }
		}

		public double ScalingMax
		{
			get { return GetNumberParameterMaxValue("P20", "E86", "V_Demand_Signal_Analog_Factorisation") / 100; }
		}

		public double ScalingValueMultiplicator
		{
			get { return 1 / GetNumberParameterMaxValue("P20", "E86", "V_Demand_Signal_Analog_Factorisation"); }
		}
		public bool IsMaxAChannelEnabled
		{
			get { return GetParameterWritePermission("P3", "V_MAX_A_Channel"); }
		}

		/// <summary>
		/// Shows 0 while SymmetryMode is on without changing the stored value; the setter still
		/// writes.
		/// </summary>
		public double MinAChannel
		{
			get { return SymmetryMode ? 0 : GetNumberParameterValue("P7", "V_MIN_A_Channel"); }
			set
			{
				SetNumberParameterValue(value, "P7", "V_MIN_A_Channel");
				OnPropertyChanged(() => MinAChannel);
			}
		}

		public double MaxAChannelMin
		{
			get { return GetNumberParameterMinValue("P3", "V_MAX_A_Channel"); }
		}

		public double MinAChannelMin
		{
			get { return GetNumberParameterMinValue("P7", "V_MIN_A_Channel"); }
		}

		public double MaxBChannelMin
		{
			get { return GetNumberParameterMinValue("P4", "V_MAX_B_Channel"); }
		}

		public double MinBChannelMin
		{
			get { return GetNumberParameterMinValue("P8", "V_MIN_B_Channel"); }
		}

		public double MaxAChannelMax
		{
			get { return GetNumberParameterMaxValue("P3", "V_MAX_A_Channel"); }
		}

		public double MinAChannelMax
		{
			get { return GetNumberParameterMaxValue("P7", "V_MIN_A_Channel"); }
		}

		public double MaxBChannelMax
		{
			get { return GetNumberParameterMaxValue("P4", "V_MAX_B_Channel"); }
		}

		public double MinBChannelMax
		{
			get { return GetNumberParameterMaxValue("P8", "V_MIN_B_Channel"); }
		}

		/// <summary>
		/// Locked while SymmetryMode is on, even with write permission.
		/// </summary>
		public bool IsMinAChannelEnabled
		{
			get { return GetParameterWritePermission( "P7", "V_MIN_A_Channel") && !SymmetryMode; }
		}

		public double MinBChannel
		{
			get { return SymmetryMode ? 0 : GetNumberParameterValue("P8", "V_MIN_B_Channel"); }
			set
			{
				SetNumberParameterValue(value, "P8", "V_MIN_B_Channel");
				OnPropertyChanged(() => MinBChannel);
			}
		}

		public bool IsMinBChannelEnabled
		{
			get { return GetParameterWritePermission("P8", "V_MIN_B_Channel") && !SymmetryMode; }
		}

		public double MaxBChannel
		{
			get { return GetNumberParameterValue("P4", "V_MAX_B_Channel"); }
			set
			{
				SetNumberParameterValue(value, "P4", "V_MAX_B_Channel");
				OnPropertyChanged(() => MaxBChannel);
			}
		}

		public bool IsMaxBChannelEnabled
		{
			get
			{
				return GetParameterWritePermission("P4", "V_MAX_B_Channel");
			}
		}

		#endregion Scaling

		#region Ramps - Function Type

		/// <summary>
		/// Null when no V_Ramp_Type parameter is shown. The result is Kick when its value is 3 and
		/// the entry has a name, otherwise the enum's 0 value. Reading the getter also sets
		/// IsDisabled on the four quadrant ramp times: disabled when the result is Normal, enabled
		/// otherwise. AChannelOn and its siblings read it, so those flags move with every read.
		/// </summary>
		public GalraVia.Shared.Enums.RampTypeEnum? RampType
		{
			get
			{
				RampTypeEnum result = 0;
				ParameterModel param = Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Type").FirstOrDefault();

				if (param == null)
				{
					return null;
				}

				if (param.Value != null && ((NamedValue<double>)param.Value).Name != null && ((NamedValue<double>)param.Value).Value == 3)
				{
					result = RampTypeEnum.Kick;
				}

				if (result == RampTypeEnum.Normal)
				{
					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_I"))
                    {
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_I").FirstOrDefault().IsDisabled = true;
                    }

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_I"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_I").FirstOrDefault().IsDisabled = true;
                    }

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_III"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_III").FirstOrDefault().IsDisabled = true;
					}

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_III"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_III").FirstOrDefault().IsDisabled = true;
					}
				}
				else
				{
					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_I"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_I").FirstOrDefault().IsDisabled = false;
					}

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_I"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_I").FirstOrDefault().IsDisabled = false;
					}

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_III"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Up_Time_Quadrant_III").FirstOrDefault().IsDisabled = false;
					}

					if (Model.Parameters.Any(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_III"))
					{
						Model.Parameters.Where(x => x.IOLinkId == "V_Ramp_Down_Time_Quadrant_III").FirstOrDefault().IsDisabled = false;
					}
				}

				return result;
			}
		}

		/// <summary>
		/// A ramp type change re-announces all four times, because their getters return 0 while the
		/// type is Normal.
		/// </summary>
		private void OnRampListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null)
			{
				if (model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.Ramps || model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.KickdownTime || model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.QuickexhastTime)
				{
					if (model.IOLinkId == "V_Ramp_Type")
					{
						OnPropertyChanged(() => RampType);
						OnPropertyChanged(() => AChannelOn);
						OnPropertyChanged(() => AChannelOff);
						OnPropertyChanged(() => BChannelOn);
						OnPropertyChanged(() => BChannelOff);
					}

					if (model.Name == "S5" || model.IOLinkId == "V_Ramp_Up_Time_Quadrant_I")
					{
						OnPropertyChanged(() => AChannelOn);
					}

					if (model.Name == "S6" || model.IOLinkId == "V_Ramp_Down_Time_Quadrant_I")
					{
						OnPropertyChanged(() => AChannelOff);
					}

					if (model.Name == "S7" || model.IOLinkId == "V_Ramp_Up_Time_Quadrant_III")
					{
						OnPropertyChanged(() => BChannelOn);
					}

					if (model.Name == "S8" || model.IOLinkId == "V_Ramp_Down_Time_Quadrant_III")
					{
						OnPropertyChanged(() => BChannelOff);
					}
				}
			}
		}

        #endregion Ramps - Function Type

		#region Ramps - Parameters

		public string AChannelOnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("S5", "V_Ramp_Up_Time_Quadrant_I"); }
		}


		public string AChannelOffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("S6", "V_Ramp_Down_Time_Quadrant_I"); }
		}


		public string BChannelOnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("S7", "V_Ramp_Up_Time_Quadrant_III"); }
		}


		public string BChannelOffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent("S8", "V_Ramp_Down_Time_Quadrant_III"); }
		}

		/// <summary>
		/// These names, and the PZD values and half-graph flags below, read the table that
		/// SetPZDRampParameters builds.
		/// </summary>
		public string AChannelOnPZDName
		{
			get 
			{ 
				return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.ChannelPZD.Value1); 
			}
		}


		public string AChannelOffPZDName
		{
			get 
			{ 
				return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.ChannelPZD.Value2); 
			}
		}


		public string BChannelOnPZDName
		{
			get 
			{ 
				return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.ChannelPZD.Value3); 
			}
		}


		public string BChannelOffPZDName
		{
			get 
			{ 
				return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.ChannelPZD.Value4); 
			}
		}

		public bool PZDChannelPZDIsHalfGraph
        {
			get
            {
				return PZDRampParamaterNames.ChannelPZD.IsHalfGraph;
            }
        }

		public bool PZDChannel1IsHalfGraph
		{
			get
			{
				return PZDRampParamaterNames.Channel1.IsHalfGraph;
			}
		}

		public bool PZDChannel2IsHalfGraph
		{
			get
			{
				return PZDRampParamaterNames.Channel2.IsHalfGraph;
			}
		}

		public bool PZDChannel3IsHalfGraph
		{
			get
			{
				return PZDRampParamaterNames.Channel3.IsHalfGraph;
			}
		}

		public bool PZDChannel4IsHalfGraph
		{
			get
			{
				return PZDRampParamaterNames.Channel4.IsHalfGraph;
			}
		}

		/// <summary>
		/// False for the "c00" and "g00" device codes, where SetPZDRampParameters sets channel 5 or
		/// channel 6 to null.
		/// </summary>
		public bool HasPZDChannel5
        {
			get
			{
				return PZDRampParamaterNames.Channel5 != null;
			}
		}

		public bool HasPZDChannel6
		{
			get
			{
				return PZDRampParamaterNames.Channel6 != null;
			}
		}

		/// <summary>
		/// True for IO-Link files and for MinMax, Standard, ControlLoop and Extended modules; any
		/// other module gives false.
		/// </summary>
		public bool HasDemandValueGenerator
        {
			get
			{
				if (!IsIOLinkDevice && StateMachine.ParameterFile.Module.ModuleType != GalraVia.Shared.Enums.ModuleType.MinMax && StateMachine.ParameterFile.Module.ModuleType != GalraVia.Shared.Enums.ModuleType.Standard && StateMachine.ParameterFile.Module.ModuleType != GalraVia.Shared.Enums.ModuleType.ControlLoop)
				{
					return StateMachine.ParameterFile.Module.ModuleType == GalraVia.Shared.Enums.ModuleType.Extended;
				}

				return true;
			}
        }

		/// <summary>
		/// These ask the state machine whether the file has a group of that type, independent of
		/// what this page shows.
		/// </summary>
		public bool HasMinMax
        {
			get
            {
				return StateMachine.ParameterGroupExists(GalraVia.Shared.Enums.ControlType.MinMax);
			}
        }

		public bool HasRamps
        {
			get
            {
				return StateMachine.ParameterGroupExists(GalraVia.Shared.Enums.ControlType.Ramps);
            }
        }

		public bool HasOffset
        {
			get
            {
				return StateMachine.ParameterGroupExists(GalraVia.Shared.Enums.ControlType.Offset);
			}
        }

		public bool HasScaling
        {
			get
            {
				return StateMachine.ParameterGroupExists(GalraVia.Shared.Enums.ControlType.Scaling);
			}
        }

		/// <summary>
		/// Any PZDRamp change re-announces every PZD value and name, because one S parameter, such
		/// as S17, can feed several slots at once.
		/// </summary>
		private void OnPZDRampListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null)
			{
				if (model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.PZDRamp)
				{
					OnPropertyChanged(() => AChannelOnPZD);
					OnPropertyChanged(() => AChannel1On);
					OnPropertyChanged(() => AChannel2On);
					OnPropertyChanged(() => AChannel3On);
					OnPropertyChanged(() => AChannel4On);
					OnPropertyChanged(() => AChannel5On);
					OnPropertyChanged(() => AChannel6On);

					OnPropertyChanged(() => AChannelOffPZD);
					OnPropertyChanged(() => AChannel1Off);
					OnPropertyChanged(() => AChannel2Off);
					OnPropertyChanged(() => AChannel3Off);
					OnPropertyChanged(() => AChannel4Off);
					OnPropertyChanged(() => AChannel5Off);
					OnPropertyChanged(() => AChannel6Off);

					OnPropertyChanged(() => BChannelOnPZD);
					OnPropertyChanged(() => BChannel1On);
					OnPropertyChanged(() => BChannel2On);
					OnPropertyChanged(() => BChannel3On);
					OnPropertyChanged(() => BChannel4On);
					OnPropertyChanged(() => BChannel5On);
					OnPropertyChanged(() => BChannel6On);

					OnPropertyChanged(() => BChannelOffPZD);
					OnPropertyChanged(() => BChannel1Off);
					OnPropertyChanged(() => BChannel2Off);
					OnPropertyChanged(() => BChannel3Off);
					OnPropertyChanged(() => BChannel4Off);
					OnPropertyChanged(() => BChannel5Off);
					OnPropertyChanged(() => BChannel6Off);

					OnPropertyChanged(() => AChannelOnPZDName);
					OnPropertyChanged(() => AChannel1OnName);
					OnPropertyChanged(() => AChannel2OnName);
					OnPropertyChanged(() => AChannel3OnName);
					OnPropertyChanged(() => AChannel4OnName);
					OnPropertyChanged(() => AChannel5OnName);
					OnPropertyChanged(() => AChannel6OnName);

					OnPropertyChanged(() => AChannelOffPZDName);
					OnPropertyChanged(() => AChannel1OffName);
					OnPropertyChanged(() => AChannel2OffName);
					OnPropertyChanged(() => AChannel3OffName);
					OnPropertyChanged(() => AChannel4OffName);
					OnPropertyChanged(() => AChannel5OffName);
					OnPropertyChanged(() => AChannel6OffName);

					OnPropertyChanged(() => BChannelOnPZDName);
					OnPropertyChanged(() => BChannel1OnName);
					OnPropertyChanged(() => BChannel2OnName);
					OnPropertyChanged(() => BChannel3OnName);
					OnPropertyChanged(() => BChannel4OnName);
					OnPropertyChanged(() => BChannel5OnName);
					OnPropertyChanged(() => BChannel6OnName);

					OnPropertyChanged(() => BChannelOffPZDName);
					OnPropertyChanged(() => BChannel1OffName);
					OnPropertyChanged(() => BChannel2OffName);
					OnPropertyChanged(() => BChannel3OffName);
					OnPropertyChanged(() => BChannel4OffName);
					OnPropertyChanged(() => BChannel5OffName);
					OnPropertyChanged(() => BChannel6OffName);
				}
			}
		}

		/// <summary>
		/// Each value reads the S parameter the table names for that slot. Channels 5 and 6 use ?.
		/// because the table may hold null for them.
		/// </summary>
		public double AChannel1On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel1.Value1); }
		}

		public double AChannel1Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel1.Value2); }
		}

		public double BChannel1On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel1.Value3); }
		}

		public double BChannel1Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel1.Value4); }
		}

		public double AChannel2On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel2.Value1); }
		}

		public double AChannel2Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel2.Value2); }
		}

		public double BChannel2On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel2.Value3); }
		}

		public double BChannel2Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel2.Value4); }
		}

		public double AChannel3On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel3.Value1); }
		}

		public double AChannel3Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel3.Value2); }
		}

		public double BChannel3On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel3.Value3); }
		}

		public double BChannel3Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel3.Value4); }
		}

		public double AChannel4On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel4.Value1); }
		}

		public double AChannel4Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel4.Value2); }
		}

		public double BChannel4On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel4.Value3); }
		}

		public double BChannel4Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel4.Value4); }
		}

		public double AChannel5On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel5?.Value1); }
		}

		public double AChannel5Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel5?.Value2); }
		}

		public double BChannel5On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel5?.Value3); }
		}

		public double BChannel5Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel5?.Value4); }
		}

		public double AChannel6On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel6?.Value1); }
		}

		public double AChannel6Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel6?.Value2); }
		}

		public double BChannel6On
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel6?.Value3); }
		}

		public double BChannel6Off
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.Channel6?.Value4); }
		}

		public string AChannel1OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel1.Value1); }
		}


		public string AChannel1OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel1.Value2); }
		}


		public string BChannel1OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel1.Value3); }
		}


		public string BChannel1OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel1.Value4); }
		}

		public string AChannel2OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel2.Value1); }
		}


		public string AChannel2OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel2.Value2); }
		}


		public string BChannel2OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel2.Value3); }
		}


		public string BChannel2OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel2.Value4); }
		}

		public string AChannel3OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel3.Value1); }
		}


		public string AChannel3OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel3.Value2); }
		}


		public string BChannel3OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel3.Value3); }
		}


		public string BChannel3OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel3.Value4); }
		}

		public string AChannel4OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel4.Value1); }
		}


		public string AChannel4OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel4.Value2); }
		}


		public string BChannel4OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel4.Value3); }
		}


		public string BChannel4OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel4.Value4); }
		}

		public string AChannel5OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel5?.Value1); }
		}


		public string AChannel5OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel5?.Value2); }
		}


		public string BChannel5OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel5?.Value3); }
		}


		public string BChannel5OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel5?.Value4); }
		}

		public string AChannel6OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel6?.Value1); }
		}


		public string AChannel6OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel6?.Value2); }
		}


		public string BChannel6OnName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel6?.Value3); }
		}


		public string BChannel6OffName
		{
			get { return GetParameterNameIfNameOrIOLinkIdIsPresent(PZDRampParamaterNames.Channel6?.Value4); }
		}

		/// <summary>
		/// Applies only to MagnetsAndPressures modules that have A3 in the file and E17 on the
		/// page. E17 is disabled when A3's value is 13 or 15 and enabled otherwise. It runs after
		/// initialization and on every Value change, so it follows A3 edits. A3 is cast to
		/// RangeParameterModel and must be one.
		/// </summary>
		private void SetParameterE17DisabledStatus()
        {
			if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A3"))
			{
				if (Model.Parameters.Any(x => x.Name == "E17"))
				{
					if (StateMachine.ParameterFile.Module.ModuleType == GalraVia.Shared.Enums.ModuleType.MagnetsAndPressures)
					{
						Model.Parameters.Where(x => x.Name == "E17").FirstOrDefault().IsDisabled = ((RangeParameterModel)StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A3").FirstOrDefault()).Value.Value == 13 || ((RangeParameterModel)StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A3").FirstOrDefault()).Value.Value == 15;
					}
				}
			}
		}

		/// <summary>
		/// Returns E22's value as an int, or 0 when E22 is missing or has no named value. Reading
		/// it also sets the S parameter enable states: E22 = 1 disables S5 to S8 and enables S11 to
		/// S17, and any other value does the reverse. A missing E22 behaves like 1 but returns 0.
		/// SetPZDRampParameters reads this getter for every slot.
		/// </summary>
		public int RampFunction
		{
			get
			{
				ParameterModel functionModel = Model.Parameters.Where(x => x.Name == "E22").FirstOrDefault();

				if (functionModel != null)
                {
					if (functionModel.Value != null && ((NamedValue<double>)functionModel.Value).Name != null)
                    {
						SetChannelDependentRamps(((int)((NamedValue<double>)functionModel.Value).Value == 1));

						return (int)((NamedValue<double>)functionModel.Value).Value;
					}
                }

				SetChannelDependentRamps(true);

				return 0;
			}
		}

		/// <summary>
		/// When isChannelDependent is true, the shared S5 to S8 are disabled and the per-channel
		/// S11 to S17 are enabled; false does the reverse. Names not on the page are skipped.
		/// </summary>
		private void SetChannelDependentRamps(bool isChannelDependent)
        {
			if (Model.Parameters.Any(x => x.Name == "S5"))
			{
				Model.Parameters.Where(x => x.Name == "S5").FirstOrDefault().IsDisabled = isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S6"))
			{
				Model.Parameters.Where(x => x.Name == "S6").FirstOrDefault().IsDisabled = isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S7"))
			{
				Model.Parameters.Where(x => x.Name == "S7").FirstOrDefault().IsDisabled = isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S8"))
			{
				Model.Parameters.Where(x => x.Name == "S8").FirstOrDefault().IsDisabled = isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S11"))
			{
				Model.Parameters.Where(x => x.Name == "S11").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S12"))
			{
				Model.Parameters.Where(x => x.Name == "S12").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S13"))
			{
				Model.Parameters.Where(x => x.Name == "S13").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S14"))
			{
				Model.Parameters.Where(x => x.Name == "S14").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S15"))
			{
				Model.Parameters.Where(x => x.Name == "S15").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S16"))
			{
				Model.Parameters.Where(x => x.Name == "S16").FirstOrDefault().IsDisabled = !isChannelDependent;
			}

			if (Model.Parameters.Any(x => x.Name == "S17"))
			{
				Model.Parameters.Where(x => x.Name == "S17").FirstOrDefault().IsDisabled = !isChannelDependent;
			}
		}

		public double AChannelOnPZD
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.ChannelPZD.Value1); }
		}

		public double AChannelOffPZD
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.ChannelPZD.Value2); }
		}

		public double BChannelOnPZD
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.ChannelPZD.Value3); }
		}

		public double BChannelOffPZD
		{
			get { return GetNumberParameterValue(PZDRampParamaterNames.ChannelPZD.Value4); }
		}

		/// <summary>
		/// Shows 0 while RampType is Normal. When RampType is null because no V_Ramp_Type is shown,
		/// the comparison fails and the stored time is returned. Each read also refreshes the
		/// quadrant enable flags through RampType.
		/// </summary>
		public double AChannelOn
		{
			get
			{
				if (RampType == RampTypeEnum.Normal)
				{
					return 0;
				}

				return GetNumberParameterValue("S5", "V_Ramp_Up_Time_Quadrant_I");
			}
			set
			{
				SetNumberParameterValue(value, "S5", "V_Ramp_Up_Time_Quadrant_I"); 
				OnPropertyChanged(() => AChannelOn);
			}
		}

		public double AChannelOff
		{
			get
			{
				if (RampType == RampTypeEnum.Normal)
				{
					return 0;
				}

				return GetNumberParameterValue("S6", "V_Ramp_Down_Time_Quadrant_I");
			}
			set
			{
				SetNumberParameterValue(value, "S6", "V_Ramp_Down_Time_Quadrant_I");
				OnPropertyChanged(() => AChannelOff);
			}
		}

		public double BChannelOn
		{
			get
			{
				if (RampType == RampTypeEnum.Normal)
				{
					return 0;
				}

				return GetNumberParameterValue("S7", "V_Ramp_Up_Time_Quadrant_III");
			}
			set
			{
				SetNumberParameterValue(value, "S7", "V_Ramp_Up_Time_Quadrant_III");
				OnPropertyChanged(() => BChannelOn);
			}
		}

		public double BChannelOff
		{
			get
			{
				if (RampType == RampTypeEnum.Normal)
				{
					return 0;
				}

				return GetNumberParameterValue("S8", "V_Ramp_Down_Time_Quadrant_III");
			}
			set
			{
				SetNumberParameterValue(value, "S8", "V_Ramp_Down_Time_Quadrant_III");
				OnPropertyChanged(() => BChannelOff);
			}
		}

		/// <summary>
		/// Filled by UpdateLinearizationGraphPoints (sorted and announced) and by the ControlType
		/// getter on ControlLoop pages (page order and not announced).
		/// </summary>
		public List<System.Windows.Point> LinearizationGraphPoints { get; set; }

		#endregion Ramps - Parameters

		#region Offset - Parameters

		/// <summary>
		/// The offset limits are divided by 100, while ZeroPointPosition uses the raw displayed
		/// value.
		/// </summary>
		public double OffsetMin
		{
			get { return GetNumberParameterMinValue("V_Offset_Adjustment", "P1") / 100; }
		}

		public double OffsetMax
		{
			get { return GetNumberParameterMaxValue("V_Offset_Adjustment", "P1") / 100; }
		}

		private void OnOffsetListPropertyChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null)
			{
				if (model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.Offset || model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.ValveStart)
				{
					if (model.Name == "P1" || model.IOLinkId == "V_Offset_Adjustment")
					{
						OnPropertyChanged(() => ZeroPointPosition);
					}
				}
			}
		}

		/// <summary>
		/// Re-announces the model's value for the edited H or DT1 parameter. For H24 it also sets
		/// IsDisabled on every other ControlLoopTwo parameter in the display list, shown or not, to
		/// !IsRuled, so they unlock only while H24 is 1.
		/// </summary>
		private void OnControlLoopTwoChanged(ParameterModel model)
		{
			if (model != null && model.ParameterGroup != null)
			{
				if (model.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.ControlLoopTwo)
				{
					if (model.Name == "H1")
					{
						OnPropertyChanged(() => Model.ParameterValueH1);
					}

					if (model.Name == "H2")
					{
						OnPropertyChanged(() => Model.ParameterValueH2);
					}

					if (model.Name == "H18")
					{
						OnPropertyChanged(() => Model.ParameterValueH18);
					}

					if (model.Name == "H17")
					{
						OnPropertyChanged(() => Model.ParameterValueH17);
					}

					if (model.Name == "H19")
					{
						OnPropertyChanged(() => Model.ParameterValueH19);
					}

					if (model.Name == "DT1")
					{
						OnPropertyChanged(() => Model.ParameterValueDT1);
					}

					if (model.Name == "H25")
					{
						OnPropertyChanged(() => Model.ParameterValueH25);
					}

					if (model.Name == "H28")
					{
						OnPropertyChanged(() => Model.ParameterValueH28);
					}

					if (model.Name == "H24")
					{
						OnPropertyChanged(() => Model.ParameterValueH24);
						OnPropertyChanged(() => IsRuled);

						var value = !IsRuled;
                        foreach (ParameterModel param in _displayParameters.Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType == GalraVia.Shared.Enums.ControlType.ControlLoopTwo))
                        {
							if (param.Name != model.Name)
							{
								param.IsDisabled = value;
							}
						}

					}
				}
			}
		}

		/// <summary>
		/// True only when H24 is shown and its Value is a NamedValue&lt;double&gt; equal to 1.
		/// </summary>
		public bool IsRuled
		{
			get
			{
				ParameterModel param = Model.Parameters.Where(x => x.Name == "H24").FirstOrDefault();

				if (param != null)
				{
					if(param.Value is NamedValue<double> value)
					{
						return value.Value == 1;
					}
				}

				return false;
			}
		}

		public string ParameterValueH24
		{
			get { return Model.ParameterValueH24; }
		}

		/// <summary>
		/// The numeric values are the model's numbers divided by 100; H24 and H25 pass the model's
		/// strings through unchanged.
		/// </summary>
		public double ParameterValueH28
		{
			get { return Model.ParameterValueH28 / 100; }
		}

		public string ParameterValueH25
		{
			get { return Model.ParameterValueH25; }
		}

		public double ParameterValueDT1
		{
			get { return Model.ParameterValueDT1 / 100; }
		}

		public double ParameterValueH19
		{
			get { return Model.ParameterValueH19 / 100; }
		}

		public double ParameterValueH17
		{
			get { return Model.ParameterValueH17 / 100; }
		}

		public double ParameterValueH18
		{
			get { return Model.ParameterValueH18 / 100; }
		}

		public double ParameterValueH1
		{
			get { return Model.ParameterValueH1 / 100; }
		}

		public double ParameterValueH2
		{
			get { return Model.ParameterValueH2 / 100; }
		}

		/// <summary>
		/// The setter looks up the display format by V_Offset_Adjustment only, so a P1 parameter
		/// without that IO-Link id is written unrounded.
		/// </summary>
		public double ZeroPointPosition
		{
			get { return GetNumberParameterValue("P1", "V_Offset_Adjustment"); }
			set
			{
				var result = value;
				var format = GetNumberParameterDisplayFormat("V_Offset_Adjustment");

				if (format != null)
				{
					switch (format)
					{
						case IOLinkDisplayFormatsEnum.Decimal:
							result = Math.Round(result, 0);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_1:
							result = Math.Round(result, 2);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_3:
							result = Math.Round(result, 3);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_4:
							result = Math.Round(result, 4);
							break;
						case IOLinkDisplayFormatsEnum.Decimal_2:
							result = Math.Round(result, 6);
							break;
						default:
							break;
					}
				}
				SetNumberParameterValue(result, "P1", "V_Offset_Adjustment"); 
				OnPropertyChanged(() => ZeroPointPosition);
			}
		}

		public bool IsZeroPointPositionEnabled
		{
			get
			{
				return GetParameterWritePermission("P1", "V_Offset_Adjustment");
			}
		}

		#endregion Offset - Parameters

		#region Scaling - Parameters

		public bool IsScalingEnabled
		{
			get
			{
				return GetParameterWritePermission("P20", "E86", "V_Demand_Signal_Analog_Factorisation");
			}
		}

		public bool IsFeedbackScalingEnabled
		{
			get
			{
				return GetParameterWritePermission("H22", "P20", "O24");
			}
		}

		#endregion Scaling - Parameters

		private void SelectParameter(string parameterName)
        {
        }

		/// <summary>
		/// Builds a parameter button that starts enabled and without changes. The icon margin is 5,
		/// 5, 5, 20 when there is an icon and zero when there is none. The command's can-execute
		/// reads the captured isEnabled, which stays true.
		/// </summary>
		protected ParameterButtonViewModel GetParameterButton(string parameterName, string iconPath)
		{
			ITranslationEngine translation = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

			bool isEnabled = true;

			var iconMargin = string.IsNullOrEmpty(iconPath) ? new Thickness(0, 0, 0, 0) : new Thickness(5, 5, 5, 20);

			var command = new ParameterlessAction(() => isEnabled, () => SelectParameter(parameterName));

			var button = new ParameterButtonViewModel(parameterName, iconPath, iconMargin, command)
			{
				IsEnabled = isEnabled,
				HasChanges = false
			};

			return button;
		}

		/// <summary>
		/// The button is Active and enabled when the file has at least one parameter of the control
		/// type whose UserPermission is not none; otherwise it is Inactive and disabled. Its
		/// command passes the control type to the callback given to the constructor. HasChanges is
		/// set when any of those parameters has a loaded value and differing values.
		/// </summary>
		protected DeviceButtonViewModel GetDeviceButton(GalraVia.Shared.Enums.ControlType controlType, string iconPath)
		{
			ITranslationEngine translation = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
			bool isEnabled = false;

			DeviceButtonMode mode;
			// Only UserPermission decides the button state, whatever the program mode is.
			var parameters = StateMachine.ParameterFile.Parameters.Where(x => x.ParameterGroup?.ControlType == controlType && x.UserPermission != GalraViaRightsEnum.none);
			if (parameters.Any())
			{
				mode = DeviceButtonMode.Active;
				isEnabled = true;
			}
			else
			{
				mode = DeviceButtonMode.Inactive;
				isEnabled = false;
			}

			var iconMargin = string.IsNullOrEmpty(iconPath) ? new Thickness(0, 0, 0, 0) : new Thickness(10, 10, 10, 30);

			var command = new ParameterlessAction(() => isEnabled, () => _changePageContent.Invoke(controlType));

			var button = new DeviceButtonViewModel(translation.TranslateEnum(controlType), mode, iconPath, iconMargin, command)
			{
				IsEnabled = isEnabled,
			};

			// parameters is a deferred LINQ query, so it runs again here against the file's
			// current state.
			var changed = parameters.Where(x => x.LoadedValue != null && x.HasDifferentValues);

			button.HasChanges = changed.Any();

			return button;
		}
		#endregion Properties
	}
}
