/*
 * Holds the observable state a device page binds to: three collections (parameter groups, setting
 * parameters and menu) and scalar flags and texts about the connection, the communication and the
 * device state. Each property has a backing field and a setter that stores the value and raises a
 * change notification through the WpfModel base. The setter does not check for equality, so
 * assigning the same value notifies again. No property is derived from another, so callers must
 * set related values, such as DeviceState and DeviceStateText, themselves.
 */
using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf
{
    /// <summary>
    /// State of the device page: the visible parameter groups and menu, the parameters shown in
    /// the settings area and the connection and device state texts.
    /// </summary>
    public class DevicePageModel : WpfModel
    {
        /// <summary>
        /// Replacing a collection raises a notification here, but items added or removed in place
        /// are reported only by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<ParameterGroupModel> _parameterGroups;
        private ObservableCollection<ParameterModel> _settingParamter;
        private ObservableCollection<MenuModel> _menuModel;
        /// <summary>
        /// This integer code has no meaning defined in this class, and any value is stored as
        /// given.
        /// </summary>
        private int _communicationState;
        private string _communicationMessage;
        /// <summary>
        /// This flag is separate from IsIOLinkDevice and IsNotSerialCommunication, and the class
        /// does not keep these flags consistent with one another.
        /// </summary>
        private bool _isConnected;
        private bool _isIOLinkDevice;
        private bool _areParameterChangesAvailable;
        private bool _isDynamicParameterVisible;
        private bool _isSaveParameterVisible;
        private bool _isNotSerialCommunication;
        private bool _isControlWordViaBus;
        /// <summary>
        /// This is the raw state value, and DeviceStateText is not updated when it changes.
        /// </summary>
        private string _deviceState;
        private string _deviceStateText;
        private bool _pIDStatus;
        private string _connectionText;
        /// <summary>
        /// The field holds the enum's zero value until it is assigned.
        /// </summary>
        private ProgramMode _currentProgramMode;

        public ObservableCollection<ParameterGroupModel> ParameterGroups
        {
            get => _parameterGroups;
            // The value is stored before the notification, so handlers that read ParameterGroups
            // see the new collection. Null is accepted.
            set
            {
                _parameterGroups = value;
                OnPropertyChanged(() => ParameterGroups);
            }
        }

        public ObservableCollection<ParameterModel> SettingParamter
        {
            get => _settingParamter;
            set
            {
                _settingParamter = value;
                OnPropertyChanged(() => SettingParamter);
            }
        }

        public ObservableCollection<MenuModel> MenuModel
        {
            get => _menuModel;
            set
            {
                _menuModel = value;
                OnPropertyChanged(() => MenuModel);
            }
        }

        public int CommunicationState
        {
            get => _communicationState;
            set
            {
                _communicationState = value;
                OnPropertyChanged(() => CommunicationState);
            }
        }

        public string CommunicationMessage
        {
            get => _communicationMessage;
            set
            {
                _communicationMessage = value;
                OnPropertyChanged(() => CommunicationMessage);
            }
        }

        public bool IsConnected
        {
            get => _isConnected;
            set
            {
                _isConnected = value;
                OnPropertyChanged(() => IsConnected);
            }
        }

        public bool IsIOLinkDevice
        {
            get => _isIOLinkDevice;
            set
            {
                _isIOLinkDevice = value;
                OnPropertyChanged(() => IsIOLinkDevice);
            }
        }

        /// <summary>
        /// This is a stored flag, not one computed from the parameters, so the caller must update
        /// it after edits.
        /// </summary>
        public bool AreParameterChangesAvailable
        {
            get => _areParameterChangesAvailable;
            set
            {
                _areParameterChangesAvailable = value;
                OnPropertyChanged(() => AreParameterChangesAvailable);
            }
        }

        public bool IsDynamicParameterVisible
        {
            get => _isDynamicParameterVisible;
            set
            {
                _isDynamicParameterVisible = value;
                OnPropertyChanged(() => IsDynamicParameterVisible);
            }
        }

        public bool IsSaveParameterVisible
        {
            get => _isSaveParameterVisible;
            set
            {
                _isSaveParameterVisible = value;
                OnPropertyChanged(() => IsSaveParameterVisible);
            }
        }

        public bool IsNotSerialCommunication
        {
            get => _isNotSerialCommunication;
            set
            {
                _isNotSerialCommunication = value;
                OnPropertyChanged(() => IsNotSerialCommunication);
            }
        }

        public bool IsControlWordViaBus
        {
            get => _isControlWordViaBus;
            set
            {
                _isControlWordViaBus = value;
                OnPropertyChanged(() => IsControlWordViaBus);
            }
        }

        public string DeviceState
        {
            get => _deviceState;
            set
            {
                _deviceState = value;
                OnPropertyChanged(() => DeviceState);
            }
        }

        public string DeviceStateText
        {
            get => _deviceStateText;
            set
            {
                _deviceStateText = value;
                OnPropertyChanged(() => DeviceStateText);
            }
        }

        public bool PIDStatus
        {
            get => _pIDStatus;
            set
            {
                _pIDStatus = value;
                OnPropertyChanged(() => PIDStatus);
            }
        }

        public string ConnectionText
        {
            get => _connectionText;
            // ConnectionText is set independently of IsConnected, and no text is produced from
            // that flag here.
            set
            {
                _connectionText = value;
                OnPropertyChanged(() => ConnectionText);
            }
        }

        public ProgramMode CurrentProgramMode
        {
            get => _currentProgramMode;
            // Changing the mode only raises a notification. It does not refresh the groups, menu
            // or parameters, so the caller must reassign them if they depend on the mode.
            set
            {
                _currentProgramMode = value;
                OnPropertyChanged(() => CurrentProgramMode);
            }
        }
    }
}
