/*
 * Holds state for three screens: devices found by a search, IO-Link firmware versions offered for
 * an update, and the progress and outcome of that update. Each property setter stores the new
 * value and then calls OnPropertyChanged from WpfModel with a lambda naming that property. This
 * happens even when the new value equals the old one. The classes hold no logic of their own and
 * do not depend on one another; the caller decides what to set and in what order.
 */
using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.DataModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.ChooseConnectedDevices
{
    /// <summary>
    /// Devices found by a search, to choose the one to connect to.
    /// </summary>
    public class ChooseConnectedDevicesModel : WpfModel
    {
        private bool _searchForDevicesAtStart;
        /// <summary>
        /// Starts as an empty collection, so ConnectedDevices is never null unless a caller assigns
        /// null.
        /// </summary>
        private ObservableCollection<ConnectedDevice> _connectedDevices = new ObservableCollection<ConnectedDevice>();

        /// <summary>
        /// Assigning a new collection raises this property's notification. Adding or removing items
        /// changes the existing ObservableCollection in place, which raises its own
        /// collection-changed events instead.
        /// </summary>
        public ObservableCollection<ConnectedDevice> ConnectedDevices
        {
            get => _connectedDevices;
            set
            {
                _connectedDevices = value;
                OnPropertyChanged(() => ConnectedDevices);
            }
        }

        /// <summary>
        /// Only stores the flag and notifies. Nothing in this class starts a search when it is
        /// true.
        /// </summary>
        public bool SearchForDevicesAtStart
        {
            get => _searchForDevicesAtStart;
            set
            {
                _searchForDevicesAtStart = value;
                OnPropertyChanged(() => SearchForDevicesAtStart);
            }
        }
    }

    /// <summary>
    /// IO-Link firmware versions offered for an update.
    /// </summary>
    public class ChooseFirmwareModel : WpfModel
    {
        /// <summary>
        /// Has no initializer, so FirmwareVersions is null until it is first set, unlike the
        /// collections in the other two models.
        /// </summary>
        private ObservableCollection<IOLinkFirmwareVersion> _firmwareVersions;

        public ObservableCollection<IOLinkFirmwareVersion> FirmwareVersions
        {
            get => _firmwareVersions;
            set
            {
                _firmwareVersions = value;
                OnPropertyChanged(() => FirmwareVersions);
            }
        }
    }

    /// <summary>
    /// Progress and outcome of an IO-Link firmware update.
    /// </summary>
    public class FirmwareupdateOverlayModel : WpfModel
    {
        /// <summary>
        /// The three button flags are independent booleans; no code here keeps them consistent with
        /// each other or with ErrorHasOccured.
        /// </summary>
        private bool _cancelButtonVisible;
        private bool _okButtonVisible;
        private bool _retryButtonVisible;
        private bool _errorHasOccured;
        private int _currentPercentageNumber;
        private string _currentUpdateStatus;
        private string _errorMessage;
        private string _errorStep;
        /// <summary>
        /// Starts empty; statuses can be added to the existing collection without replacing it.
        /// </summary>
        private ObservableCollection<IOLinkFirmwareUpdateStatus> _updateStatusses = new ObservableCollection<IOLinkFirmwareUpdateStatus>();

        public ObservableCollection<IOLinkFirmwareUpdateStatus> UpdateStatusses
        {
            get => _updateStatusses;
            set
            {
                _updateStatusses = value;
                OnPropertyChanged(() => UpdateStatusses);
            }
        }

        public bool CancelButtonVisible
        {
            get => _cancelButtonVisible;
            set
            {
                _cancelButtonVisible = value;
                OnPropertyChanged(() => CancelButtonVisible);
            }
        }

        public bool OkButtonVisible
        {
            get => _okButtonVisible;
            set
            {
                _okButtonVisible = value;
                OnPropertyChanged(() => OkButtonVisible);
            }
        }

        public bool RetryButtonVisible
        {
            get => _retryButtonVisible;
            set
            {
                _retryButtonVisible = value;
                OnPropertyChanged(() => RetryButtonVisible);
            }
        }

        public bool ErrorHasOccured
        {
            get => _errorHasOccured;
            set
            {
                _errorHasOccured = value;
                OnPropertyChanged(() => ErrorHasOccured);
            }
        }

        /// <summary>
        /// Stored unchecked, so no range such as 0 to 100 is enforced here.
        /// </summary>
        public int CurrentPercentageNumber
        {
            get => _currentPercentageNumber;
            set
            {
                _currentPercentageNumber = value;
                OnPropertyChanged(() => CurrentPercentageNumber);
            }
        }

        public string CurrentUpdateStatus
        {
            get => _currentUpdateStatus;
            set
            {
                _currentUpdateStatus = value;
                OnPropertyChanged(() => CurrentUpdateStatus);
            }
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set
            {
                _errorMessage = value;
                OnPropertyChanged(() => ErrorMessage);
            }
        }

        /// <summary>
        /// Set on its own, apart from ErrorMessage; each of the two raises its own notification.
        /// </summary>
        public string ErrorStep
        {
            get => _errorStep;
            set
            {
                _errorStep = value;
                OnPropertyChanged(() => ErrorStep);
            }
        }
    }
}
