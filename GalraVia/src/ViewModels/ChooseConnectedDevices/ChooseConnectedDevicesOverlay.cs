/*
 * Overlay for picking a device to connect to. On initialize it takes its model from the state
 * machine, clears the device list and, if the model asks for it, starts a device search on a
 * worker thread through the current communication facade; refresh does the same after setting the
 * program mode to unknown. Switching the communication path clears both the list and the
 * selection. Confirm starts communication with the selected device and then requests closing,
 * unless the device is marked unknown; in that case it requests a message overlay with a single OK
 * text instead.
 */
using System.Threading.Tasks;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.Settings;
using LanriRen.QUALARO.Wpf;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using System;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Shared.Translation;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Interfaces;
using Ninject;
using GalraVia.Shared;

namespace GalraVia.Wpf.ViewModels.ChooseConnectedDevices
{
	public class ChooseConnectedDevicesOverlay : OverlayViewModel<ChooseConnectedDevicesModel>
	{
		#region Variables

		private ConnectedDevice _selectedDevice;

		#endregion

		#region Injected
		[Ninject.Inject]
		private IChooseConnectedDevicesFacade ChooseConnectedDevicesFacade { get; set; }

		[Ninject.Inject]
		private StateMachine StateMachine { get; set; }

		[Inject]
		private CommunicationFacadeSwitcher CommunicationFacadeSwitcher { get; set; }
		#endregion

		public static System.Windows.Input.ICommand CommunicationSwitcherCommand => GetResource<System.Windows.Input.ICommand>("CommunicationSwitcherCommand");
		public static System.Windows.Input.ICommand ConfirmCommand => GetResource<System.Windows.Input.ICommand>("ConfirmCommand");
		public static System.Windows.Input.ICommand SettingsCommand => GetResource<System.Windows.Input.ICommand>("SettingsCommand");
		public static System.Windows.Input.ICommand RefreshCommand => GetResource<System.Windows.Input.ICommand>("RefreshCommand");

		#region Ctor

		public ChooseConnectedDevicesOverlay() : base(null)
		{
			// Confirm stays disabled until a device is selected, which is why OnConfirm reads
			// SelectedDevice without a null check.
			this.CommandHandler.Register(ConfirmCommand, OnConfirm, () => SelectedDevice != null);
			this.CommandHandler.Register(SettingsCommand, OpenSettings);
			this.CommandHandler.Register(RefreshCommand, OnRefresh);
			this.CommandHandler.Register(CommunicationSwitcherCommand, OnCommunicationSwitcher);
		}

		#region Override
		private void OnRefresh() 
		{
			StateMachine.ProgramMode = ProgramMode.Uknown;
			this.Model.ConnectedDevices.Clear();
			// Task.Run returns at once, so this method neither waits for the search nor observes
			// its failures. The lambda contains no await, so the search runs synchronously on a
			// thread-pool thread.
			System.Threading.Tasks.Task.Run(async() => CommunicationFacadeSwitcher.CommunicationFacade.SearchDevices());
		}

		public override void Initialize()
		{
			// Model is null until this point, because the constructor passes null to the base.
			this.Model = StateMachine.GetScreenModel<ChooseConnectedDevicesModel>();
			Model.ConnectedDevices.Clear();
			if (Model.SearchForDevicesAtStart)
			{
				System.Threading.Tasks.Task.Run(async() => CommunicationFacadeSwitcher.CommunicationFacade.SearchDevices());
			}
		}
		#endregion

		#endregion

		public ConnectedDevice SelectedDevice
		{
			get
			{
				return this._selectedDevice;
			}

			set
			{
				this._selectedDevice = value;
				this.OnPropertyChanged(() => this.SelectedDevice);
			}
		}


		#region private

		public bool IsSerialCommunication
		{
			// The value is read from the switcher on every access; OnCommunicationSwitcher raises
			// the change notice, since the switcher is not observed here.
			get { return CommunicationFacadeSwitcher.IsSerialCommunication; }
		}

		public void OnCommunicationSwitcher()
		{
			CommunicationFacadeSwitcher.SwitchFacade();
			// The devices found over the other link are no longer reachable over this one.
			this.Model.ConnectedDevices.Clear();
			// Dropping the selection also disables Confirm.
			SelectedDevice = null;
			OnPropertyChanged(() => IsSerialCommunication);
		}


		public void OnConfirm()
		{
			// An unknown device gets a message overlay with an empty yes action, null no and
			// cancel actions, only the OK text set and both button flags false.
			if (SelectedDevice.IsUnknownDevice)
			{
				var unknownTextMessage = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("CannotConnectToUnknownDeviceText");
				var unknownTitleMessage = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("CannotConnectToUnknownDeviceTitle");
				Request<ConfirmationYesNoOverlay>(new Action(() => { }), null, null, LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString("Ok"), String.Empty, String.Empty, unknownTitleMessage, unknownTextMessage, false, false, new ConfirmationYesNoOverlayModel());
				return;
			}

			// A serial link gets the device's port name, and the other link gets the IO-Link port
			// number as text. Baud rate, vendor id and device id are passed the same way in both
			// cases.
			if (CommunicationFacadeSwitcher.IsSerialCommunication)
				CommunicationFacadeSwitcher.CommunicationFacade.Start(SelectedDevice.ConnectedAtPort, SelectedDevice.ConnectedBaudRate, SelectedDevice.VendorId.ToString(), SelectedDevice.DeviceId.ToString());
			else
				CommunicationFacadeSwitcher.CommunicationFacade.Start(SelectedDevice.IOLinkPort.ToString(), SelectedDevice.ConnectedBaudRate, SelectedDevice.VendorId.ToString(), SelectedDevice.DeviceId.ToString());

			// The close request is raised only after Start returns.
			this.OnCloseRequested();
		}

		public void OpenSettings()
		{
			// Passes this overlay's own type as the settings overlay's parameter.
			Request<SettingOverlay>(GetType());
		}

		#endregion
	}
}
