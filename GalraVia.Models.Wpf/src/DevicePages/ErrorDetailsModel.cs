/*
 * Holds a device's diagnostic readings as ready-made strings, plus a list of error entries for
 * display. Each setter stores the value and raises a change notification through the WpfModel
 * base. No parsing, unit handling or validation happens here, so callers format numbers before
 * assigning them.
 */
using GalraVia.Models.Wpf.DataModels;
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DevicePages
{
    public class ErrorDetailsModel : WpfModel
    {
        #region Constructors

        public ErrorDetailsModel()
        {
            // Created here so a bound list sees an empty collection instead of null. The string
            // readings are not initialized and start null.
            ErrorList = new ObservableCollection<ErrorEntry>();
        }

        #endregion Constructors

        #region Properties
        private string _currentTemperature;
        public string CurrentTemperature
        {
            get => _currentTemperature;
            set
            {
                _currentTemperature = value;

                OnPropertyChanged(() => CurrentTemperature);
            }
        }

        private string _maxTemperature;
        public string MaxTemperature
        {
            get => _maxTemperature;
            set
            {
                _maxTemperature = value;

                OnPropertyChanged(() => MaxTemperature);
            }
        }

        private string _minTemperature;
        public string MinTemperature
        {
            get => _minTemperature;
            set
            {
                _minTemperature = value;

                OnPropertyChanged(() => MinTemperature);
            }
        }

        private string _currentSupplyVoltage;
        public string CurrentSupplyVoltage
        {
            get => _currentSupplyVoltage;
            set
            {
                _currentSupplyVoltage = value;

                OnPropertyChanged(() => CurrentSupplyVoltage);
            }
        }

        private string _maxSupplyVoltage;
        public string MaxSupplyVoltage
        {
            get => _maxSupplyVoltage;
            set
            {
                _maxSupplyVoltage = value;

                OnPropertyChanged(() => MaxSupplyVoltage);
            }
        }

        /// <summary>
        /// A separate string that this class never derives from ErrorList.Count. The two only agree
        /// if the caller sets both.
        /// </summary>
        private string _errorCount;
        public string ErrorCount
        {
            get => _errorCount;
            set
            {
                _errorCount = value;

                OnPropertyChanged(() => ErrorCount);
            }
        }

        private string _loadCurrent;
        public string LoadCurrent
        {
            get => _loadCurrent;
            set
            {
                _loadCurrent = value;

                OnPropertyChanged(() => LoadCurrent);
            }
        }

        private string _operatingTime;
        public string OperatingTime
        {
            get => _operatingTime;
            set
            {
                _operatingTime = value;

                OnPropertyChanged(() => OperatingTime);
            }
        }

        /// <summary>
        /// Replacing the list raises ErrorList. Adding or removing entries in place relies on
        /// ObservableCollection's own collection-changed events instead.
        /// </summary>
        private ObservableCollection<ErrorEntry> _errorList;
        public ObservableCollection<ErrorEntry> ErrorList
        {
            get => _errorList;
            set
            {
                _errorList = value;

                OnPropertyChanged(() => ErrorList);
            }
        }

        #endregion Properties
    }
}
