/*
 * Holds the state the main screen binds to: the file and language lists, the current file
 * selection and what is known about the connected device. Each setter stores its value and then
 * raises OnPropertyChanged for that property alone. Connection is not a stored flag.
 * IsDeviceConnected is worked out from ConnectedDeviceId on every read.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf
{
    /// <summary>
    /// State of the main screen: recent files, languages and the connected device. The lists
    /// exist from the start.
    /// </summary>
    public class MainScreenModel : WpfModel
    {
        private RecentParameterFile _selectedParameterFile;
        /// <summary>
        /// This is nullable. Null means no device, and any value, zero included, makes
        /// IsDeviceConnected true.
        /// </summary>
        private long? _connectedDeviceId;
        private bool _isIOLinkDevice;
        private string _connectedDeviceName;
        /// <summary>
        /// This holds the raw image bytes exactly as assigned. The setter stores the array
        /// reference and does no decoding or copying.
        /// </summary>
        private byte[] _connectedDevicePicture;
        private string _connectedDeviceFirmware;
        private FirmwareStatus _firmwareStatus;
        private IList<ParameterModel> _parameters;
        /// <summary>
        /// Both collections start empty rather than null, so a view can bind and add items before
        /// any setter runs. Assigning a new collection replaces the instance and notifies here,
        /// while adding items notifies through ObservableCollection itself.
        /// </summary>
        private ObservableCollection<RecentParameterFile> _recentParameterFiles = new ObservableCollection<RecentParameterFile>();
        private ObservableCollection<Language> _languages = new ObservableCollection<Language>();

        public ObservableCollection<RecentParameterFile> RecentParameterFiles
        {
            get => _recentParameterFiles;
            set
            {
                _recentParameterFiles = value;
                OnPropertyChanged(() => RecentParameterFiles);
            }
        }

        public ObservableCollection<Language> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                OnPropertyChanged(() => Languages);
            }
        }

        public RecentParameterFile SelectedParameterFile
        {
            get => _selectedParameterFile;
            set
            {
                _selectedParameterFile = value;
                OnPropertyChanged(() => SelectedParameterFile);
            }
        }

        public long? ConnectedDeviceId
        {
            get => _connectedDeviceId;
            // This setter raises a notification for ConnectedDeviceId only. IsDeviceConnected
            // reads this value but gets no notification of its own from here.
            set
            {
                _connectedDeviceId = value;
                OnPropertyChanged(() => ConnectedDeviceId);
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

        public string ConnectedDeviceName
        {
            get => _connectedDeviceName;
            set
            {
                _connectedDeviceName = value;
                OnPropertyChanged(() => ConnectedDeviceName);
            }
        }

        public byte[] ConnectedDevicePicture
        {
            get => _connectedDevicePicture;
            set
            {
                _connectedDevicePicture = value;
                OnPropertyChanged(() => ConnectedDevicePicture);
            }
        }

        public string ConnectedDeviceFirmware
        {
            get => _connectedDeviceFirmware;
            set
            {
                _connectedDeviceFirmware = value;
                OnPropertyChanged(() => ConnectedDeviceFirmware);
            }
        }

        /// <summary>
        /// The firmware text and its status are set independently. Changing one does not update or
        /// notify the other.
        /// </summary>
        public FirmwareStatus FirmwareStatus
        {
            get => _firmwareStatus;
            set
            {
                _firmwareStatus = value;
                OnPropertyChanged(() => FirmwareStatus);
            }
        }

        /// <summary>
        /// This keeps the list reference as given. The class announces only the assignment of a new
        /// list, not changes made inside it.
        /// </summary>
        public IList<ParameterModel> Parameters
        {
            get => _parameters;
            set
            {
                _parameters = value;
                OnPropertyChanged(() => Parameters);
            }
        }

        /// <summary>
        /// A device counts as connected while its id is known.
        /// </summary>
        public bool IsDeviceConnected => ConnectedDeviceId != null;
    }
}
