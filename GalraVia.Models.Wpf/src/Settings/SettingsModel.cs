/*
 * Holds the values edited on the settings screen: device interfaces, several file paths, the last
 * opened version, a culture name and two flags. Each property is a plain backing field whose
 * setter stores the value and then raises change notification through the base class's
 * OnPropertyChanged, naming the property by a lambda. The notification is raised on every set,
 * including one that keeps the same value. No setter checks or normalizes its input, so null
 * strings and a null collection pass through unchanged.
 */
using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.Settings.DataModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Settings
{
    /// <summary>
    /// The program settings as edited on the settings screen.
    /// </summary>
    public class SettingsModel : WpfModel
    {
        /// <summary>
        /// Replacing this collection notifies through DeviceInterfaces; adding or removing items
        /// inside it is reported only by the collection's own CollectionChanged.
        /// </summary>
        private ObservableCollection<SettingDeviceInterfaceDataModel> _deviceInterfaces;
        private string _savePath;
        private string _linearizationSavePath;
        private string _customDatabaseFilePath;
        private string _lastOpenedVersion;
        /// <summary>
        /// Holds a culture name as text, not a CultureInfo object.
        /// </summary>
        private string _cultureInfo;
        private bool _searchForDevicesAtStart;
        /// <summary>
        /// Starts false, like the other flag, until a value is assigned.
        /// </summary>
        private bool _isLicenseAgreementAccept;

        public ObservableCollection<SettingDeviceInterfaceDataModel> DeviceInterfaces
        {
            get => _deviceInterfaces;
            set
            {
                _deviceInterfaces = value;
                OnPropertyChanged(() => DeviceInterfaces);
            }
        }

        public string SavePath
        {
            get => _savePath;
            set
            {
                _savePath = value;
                OnPropertyChanged(() => SavePath);
            }
        }

        public string LinearizationSavePath
        {
            get => _linearizationSavePath;
            set
            {
                _linearizationSavePath = value;
                OnPropertyChanged(() => LinearizationSavePath);
            }
        }

        public string CustomDatabaseFilePath
        {
            get => _customDatabaseFilePath;
            set
            {
                _customDatabaseFilePath = value;
                OnPropertyChanged(() => CustomDatabaseFilePath);
            }
        }

        public string LastOpenedVersion
        {
            get => _lastOpenedVersion;
            set
            {
                _lastOpenedVersion = value;
                OnPropertyChanged(() => LastOpenedVersion);
            }
        }

        public string CultureInfo
        {
            get => _cultureInfo;
            set
            {
                _cultureInfo = value;
                OnPropertyChanged(() => CultureInfo);
            }
        }

        public bool SearchForDevicesAtStart
        {
            get => _searchForDevicesAtStart;
            set
            {
                _searchForDevicesAtStart = value;
                OnPropertyChanged(() => SearchForDevicesAtStart);
            }
        }

        public bool IsLicenseAgreementAccept
        {
            get => _isLicenseAgreementAccept;
            set
            {
                _isLicenseAgreementAccept = value;
                OnPropertyChanged(() => IsLicenseAgreementAccept);
            }
        }
    }
}
