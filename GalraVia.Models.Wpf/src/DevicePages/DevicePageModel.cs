/*
 * Holds the bindable state of one device page: a name, three collections of parameter models, and
 * button view models for two device actions and several named parameters. Each ParameterValue
 * property searches Parameters for a fixed name on every read and turns the found value into a
 * double or a display string, falling back to 0 or "". These values are computed and have no
 * setters, so they are announced only when ParametersRefreshed is called. Code that edits
 * Parameters or its items in place should call it afterwards. Every settable property stores its
 * value and then raises a change notification through the WpfModel base.
 */
using GalraVia.Models.Wpf.Parameters;
using System.Collections.ObjectModel;
using System.Linq;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DevicePages
{
    public class DevicePageModel : WpfModel
    {
        #region Properties

        private string _name;
        public string Name
        {
            get => _name;

            set
            {
                _name = value;

                this.OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Initialized here so the ParameterValue getters can query it right after construction.
        /// Parameters must not be set to null, because each getter calls FirstOrDefault on it, and
        /// FirstOrDefault throws ArgumentNullException for a null source.
        /// </summary>
        private ObservableCollection<ParameterModel> _parameters = new ObservableCollection<ParameterModel>();
        public ObservableCollection<ParameterModel> Parameters
        {
            get => _parameters;

            set
            {
                // Replacing the collection raises only the Parameters notification, so the
                // ParameterValue properties read from it stay stale for bindings until
                // ParametersRefreshed runs.
                _parameters = value;

                this.OnPropertyChanged(() => Parameters);
            }
        }

        /// <summary>
        /// Kept separate from Parameters. None of the ParameterValue lookups read this collection,
        /// and ParametersRefreshed does not announce it.
        /// </summary>
        private ObservableCollection<ParameterModel> _controlParameters = new ObservableCollection<ParameterModel>();
        public ObservableCollection<ParameterModel> ControlParameters
        {
            get => _controlParameters;

            set
            {
                _controlParameters = value;

                this.OnPropertyChanged(() => ControlParameters);
            }
        }

        /// <summary>
        /// Starts empty. Replacing it raises a notification, while adding or removing items relies
        /// on the collection's own change events.
        /// </summary>
        private ObservableCollection<ParameteSubGroupModel> _parameterSubGroups = new ObservableCollection<ParameteSubGroupModel>();
        public ObservableCollection<ParameteSubGroupModel> ParameterSubGroups
        {
            get => _parameterSubGroups;

            set
            {
                _parameterSubGroups = value;

                this.OnPropertyChanged(() => ParameterSubGroups);
            }
        }

        /// <summary>
        /// Call this after the contents or values of Parameters change in place. It raises a
        /// notification for Parameters and for each ParameterValue property, so bindings to them
        /// are refreshed by this call.
        /// </summary>
        public void ParametersRefreshed()
        {
            // Raising for Parameters makes bindings re-read the collection even when the instance
            // itself has not changed.
            this.OnPropertyChanged(() => Parameters);
            // Each ParameterValue property is computed and has no setter, so these calls are the
            // only place its change is announced. A new ParameterValue property must be added to
            // this list as well, and the button and control-parameter properties are not raised
            // here.
            this.OnPropertyChanged(() => ParameterValueH1);
            this.OnPropertyChanged(() => ParameterValueH2);
            this.OnPropertyChanged(() => ParameterValueH18);
            this.OnPropertyChanged(() => ParameterValueH17);
            this.OnPropertyChanged(() => ParameterValueH19);
            this.OnPropertyChanged(() => ParameterValueDT1);
            this.OnPropertyChanged(() => ParameterValueH25);
            this.OnPropertyChanged(() => ParameterValueH28);
            this.OnPropertyChanged(() => ParameterValueH24);
        }

        private DeviceButtonViewModel _deviceButtonMinMax;
        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get => _deviceButtonDemandValueGenerator;
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }

        /// <summary>
        /// Each ButtonX view model sits beside the ParameterValueX property for the parameter of
        /// the same name. This class only stores the view model and announces its replacement.
        /// </summary>
        private ParameterButtonViewModel _parameterButtonH1;
        public ParameterButtonViewModel ButtonH1
        {
            get => _parameterButtonH1;
            set
            {
                _parameterButtonH1 = value;
                OnPropertyChanged(() => ButtonH1);
            }
        }
        public double ParameterValueH1
        {
            get
            {
                // String == compares ordinally and case-sensitively, so only a parameter named
                // exactly "H1" matches. With duplicate names, FirstOrDefault returns the earliest
                // one, and the list is scanned again on every read.
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H1");
                // The is-double test accepts only a boxed double. A boxed int 5 or a float 5f
                // fails it and yields 0, as do a null Value and a missing parameter, so a result
                // of 0 can mean any of these.
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH2;
        public ParameterButtonViewModel ButtonH2
        {
            get => _parameterButtonH2;
            set
            {
                _parameterButtonH2 = value;
                OnPropertyChanged(() => ButtonH2);
            }
        }
        public double ParameterValueH2
        {
            get
            {
                // Same first-match lookup and 0 fallback as ParameterValueH1, for the name "H2".
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H2");
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH18;
        public ParameterButtonViewModel ButtonH18
        {
            get => _parameterButtonH18;
            set
            {
                _parameterButtonH18 = value;
                OnPropertyChanged(() => ButtonH18);
            }
        }
        public double ParameterValueH18
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H18");
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH17;
        public ParameterButtonViewModel ButtonH17
        {
            get => _parameterButtonH17;
            set
            {
                _parameterButtonH17 = value;
                OnPropertyChanged(() => ButtonH17);
            }
        }
        public double ParameterValueH17
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H17");
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH19;
        public ParameterButtonViewModel ButtonH19
        {
            get => _parameterButtonH19;
            set
            {
                _parameterButtonH19 = value;
                OnPropertyChanged(() => ButtonH19);
            }
        }
        public double ParameterValueH19
        {
            get
            {
                // Same pattern again. A value stored as a type other than double under "H19" reads
                // as 0 rather than being converted.
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H19");
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonDT1;
        public ParameterButtonViewModel ButtonDT1
        {
            get => _parameterButtonDT1;
            set
            {
                _parameterButtonDT1 = value;
                OnPropertyChanged(() => ButtonDT1);
            }
        }
        public double ParameterValueDT1
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "DT1");
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH25;
        public ParameterButtonViewModel ButtonH25
        {
            get => _parameterButtonH25;
            set
            {
                _parameterButtonH25 = value;
                OnPropertyChanged(() => ButtonH25);
            }
        }
        public string ParameterValueH25
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H25");
                // For this name the value must be a NamedValue<double>. The getter returns its
                // Name for display rather than its number, and returns "" when the parameter is
                // missing or holds a plain double.
                if (parameter != null && parameter.Value is NamedValue<double>)
                {
                    return ((NamedValue<double>)parameter.Value).Name;
                }
                return "";
            }
        }

        private ParameterButtonViewModel _parameterButtonH28;
        public ParameterButtonViewModel ButtonH28
        {
            get => _parameterButtonH28;
            set
            {
                _parameterButtonH28 = value;
                OnPropertyChanged(() => ButtonH28);
            }
        }
        public double ParameterValueH28
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H28");
                // Numeric lookup like ParameterValueH1. Binding it to a text field shows 0 when
                // "H28" is absent.
                if (parameter != null && parameter.Value is double)
                {
                    return (double)parameter.Value;
                }
                return 0;
            }
        }

        private ParameterButtonViewModel _parameterButtonH24;
        public ParameterButtonViewModel ButtonH24
        {
            get => _parameterButtonH24;
            set
            {
                _parameterButtonH24 = value;
                OnPropertyChanged(() => ButtonH24);
            }
        }
        public string ParameterValueH24
        {
            get
            {
                var parameter = this.Parameters.FirstOrDefault(x => x.Name == "H24");
                // Same NamedValue lookup as ParameterValueH25, so a plain double stored under
                // "H24" shows as an empty string.
                if (parameter != null && parameter.Value is NamedValue<double>)
                {
                    return ((NamedValue<double>)parameter.Value).Name;
                }
                return "";
            }
        }



        #endregion Properties

        #region Constructors

        /// <summary>
        /// Does nothing beyond the field initializers: the three collections start empty, Name and
        /// every button view model start null until assigned.
        /// </summary>
        public DevicePageModel()
        {

        }

        #endregion Constructors
    }

}
