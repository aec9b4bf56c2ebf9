/*
 * Holds the state behind a terminal mode view: device code, module type, firmware, a log of
 * commands and the latest answer. Setters store the value and then announce the change through
 * OnPropertyChanged, except A2Value, which is a plain auto-property.
 */
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Terminalmode
{
    public class TerminalmodeModel : WpfModel
    {
        #region Private Variables

        private string _deviceCode;
        private ModuleType? _moduleType;
        private Firmware _firmware;
        private ObservableCollection<string> _commandLog;
        public string _commandAnswer;

        #endregion Private Variables

        #region Constructor / Destructor

        public TerminalmodeModel() : base() 
        { 
            // The log is created here, so CommandLog is non-null from construction on. The setter
            // replaces the whole collection and announces the swap.
            _commandLog = new ObservableCollection<string>();
        }

        #endregion Constructor / Destructor

        #region Public Interface

        public string DeviceCode
        {
            get { return _deviceCode; }
            set { _deviceCode = value; OnPropertyChanged(() => DeviceCode); }
        }

        public ModuleType? ModuleType
        {
            get { return _moduleType; }
            set { _moduleType = value; OnPropertyChanged(() => ModuleType); }
        }

        public string ModuleName
        {
            // Derived on every read from the nullable module type, A2Value and the device code
            // through ToCorrectedString. No setter here announces ModuleName, so a bound view sees
            // a new name only when it reads the property again.
            get { return _moduleType.ToCorrectedString(A2Value, _deviceCode); }
        }

        public Firmware Firmware
        {
            get
            {
                return _firmware;
            }

            set
            {
                _firmware = value;
                OnPropertyChanged(() => Firmware);
            }
        }

        public ObservableCollection<string> CommandLog
        {
            get
            {
                return _commandLog;
            }

            set
            {
                _commandLog = value; 
                OnPropertyChanged(() => CommandLog);
            }
        }

        public string CommandAnswer
        {
            get
            {
                return _commandAnswer;
            }

            set
            {
                _commandAnswer = value; 
                OnPropertyChanged(() => CommandAnswer);
            }
        }

        public int? A2Value { get; set; }
        #endregion Public Interface
    }
}
