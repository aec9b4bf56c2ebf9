using System;
using System.Collections.Generic;
using System.Linq;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Shared.ValueConverterSets;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Parameters
{
    /// <summary>
    /// Untyped base of every parameter: the value being edited, the value loaded from the device
    /// or file, and the catalogue data of the parameter. Value notifies only when it is set with
    /// sendSaveChanged, so values filled in while loading raise no edit notice.
    /// </summary>
    public abstract class ParameterModel : WpfModel, ICloneable
    {
        protected object _value;
        protected object _loadedValue;
        protected ProgramMode _programMode;
        protected bool _wasChangedOnce;
        private bool _isDisabled;
        private int _error;

        #region Values

        public object Value
        {
            get => _value;
            set => SetValue(value, true);
        }

        public object LoadedValue
        {
            get => _loadedValue;
            set => SetLoadedValue(value, true);
        }

        public virtual object DisplayedValue
        {
            get => Value;
            set => SetValue(value, true);
        }

        public virtual object DisplayedLoadedValue
        {
            get => LoadedValue;
            set => SetLoadedValue(value, true);
        }

        /// <summary>
        /// The value as text for the device and for parameter files.
        /// </summary>
        public virtual object DataValue => Value?.ToString();

        /// <summary>
        /// Setting any value only raises the change notice, so bindings can ask for a refresh.
        /// </summary>
        public virtual bool HasDifferentValues
        {
            get => !Equals(_value, _loadedValue);
            set => OnPropertyChanged(() => HasDifferentValues);
        }

        /// <summary>
        /// True once an edited value has been taken over as the loaded value.
        /// </summary>
        public virtual bool IsSentToDevice
        {
            get => !HasDifferentValues && _wasChangedOnce;
            set => OnPropertyChanged(() => IsSentToDevice);
        }

        /// <summary>
        /// The default value given by the module, set where a chosen option overrides defaults.
        /// </summary>
        public object ModuleDefaultValue { get; set; }

        protected void SetValue(object value)
        {
            SetValue(value, false);
        }

        protected void SetLoadedValue(object value)
        {
            SetLoadedValue(value, false);
        }

        /// <summary>
        /// With sendSaveChanged the change counts as an edit: it is remembered for IsSentToDevice
        /// and Value is notified, which is what listeners take as the signal to send it.
        /// </summary>
        protected virtual void SetValue(object value, bool sendSaveChanged)
        {
            _value = value;
            if (sendSaveChanged)
            {
                _wasChangedOnce = true;
                OnPropertyChanged(() => Value);
            }
            OnPropertyChanged(() => IsSentToDevice);
        }

        protected virtual void SetLoadedValue(object value, bool sendSaveChanged)
        {
            _loadedValue = value;
            if (sendSaveChanged)
            {
                OnPropertyChanged(() => LoadedValue);
            }
            OnPropertyChanged(() => HasDifferentValues);
            OnPropertyChanged(() => IsSentToDevice);
        }

        #endregion

        #region Catalogue data

        public long ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string IOLinkId { get; set; }
        public int Multiplicator { get; set; }
        public ElectronicTypeModel ElectronicType { get; set; }
        public ParameterGroupModel ParameterGroup { get; set; }
        public ParameteSubGroupModel ParameterSubGroup { get; set; }
        public IOLinkDataTypeEnum IOLinkDataType { get; set; }
        public IOLinkDisplayFormatsEnum IOLinkDisplayFormat { get; set; }
        public GalraViaRightsEnum UserPermission { get; set; }
        public GalraViaRightsEnum ExpertPermission { get; set; }
        public GalraViaRightsEnum ServicePermission { get; set; }
        public GalraViaRightsEnum DeveloperPermission { get; set; }
        public bool SaveToFile { get; set; }
        public bool SaveToProductionFile { get; set; }
        public bool GalraViaSaveIdentFile { get; set; }
        public bool GalraViaSaveProdCustomFile { get; set; }
        public bool IsDynamic { get; set; }
        public bool ShowInSettings { get; set; }
        public InfoIconsEnum InfoIcon { get; set; }
        public List<long> CustomerAreaIds { get; set; }

        #endregion

        #region State

        public bool IsDisabled
        {
            get => _isDisabled;
            set
            {
                _isDisabled = value;
                OnPropertyChanged(() => IsDisabled);
            }
        }

        /// <summary>
        /// Error code the device reported for this parameter; 0 means none.
        /// </summary>
        public int Error
        {
            get => _error;
            set
            {
                _error = value;
                OnPropertyChanged(() => Error);
            }
        }

        /// <summary>
        /// Set while a value is applied by the program rather than chosen by the user.
        /// </summary>
        public bool IsSetValue { get; set; }

        public bool IsLoadedFromFile { get; set; }

        #endregion

        /// <summary>
        /// A parameter belongs to the customer area when its area ids hold the given id; no id
        /// matches nothing.
        /// </summary>
        public bool ShouldDisplayInCustomerArea(long? customerAreaId)
        {
            return customerAreaId.HasValue && CustomerAreaIds != null && CustomerAreaIds.Contains(customerAreaId.Value);
        }

        public virtual void OnProgrammModeChanged(object sender, ProgrammModeChangedEventArgs e)
        {
            _programMode = e.ProgramMode;
        }

        public abstract object Clone();

        public abstract void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode);

        public abstract void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet);

        /// <summary>
        /// Converts a device or file string into this parameter's value type.
        /// </summary>
        public virtual object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            return valueConverterSet.ConvertTextValue(value, IOLinkDataType);
        }

        /// <summary>
        /// Copies the base fields into the given model, which is returned. Group objects are
        /// shared, the customer area ids are copied.
        /// </summary>
        protected ParameterModel Copy(ParameterModel model)
        {
            model._value = _value;
            model._loadedValue = _loadedValue;
            model._programMode = _programMode;
            model._wasChangedOnce = _wasChangedOnce;
            model._isDisabled = _isDisabled;
            model._error = _error;
            model.ModuleDefaultValue = ModuleDefaultValue;
            model.ID = ID;
            model.Name = Name;
            model.Description = Description;
            model.Unit = Unit;
            model.IOLinkId = IOLinkId;
            model.Multiplicator = Multiplicator;
            model.ElectronicType = ElectronicType;
            model.ParameterGroup = ParameterGroup;
            model.ParameterSubGroup = ParameterSubGroup;
            model.IOLinkDataType = IOLinkDataType;
            model.IOLinkDisplayFormat = IOLinkDisplayFormat;
            model.UserPermission = UserPermission;
            model.ExpertPermission = ExpertPermission;
            model.ServicePermission = ServicePermission;
            model.DeveloperPermission = DeveloperPermission;
            model.SaveToFile = SaveToFile;
            model.SaveToProductionFile = SaveToProductionFile;
            model.GalraViaSaveIdentFile = GalraViaSaveIdentFile;
            model.GalraViaSaveProdCustomFile = GalraViaSaveProdCustomFile;
            model.IsDynamic = IsDynamic;
            model.ShowInSettings = ShowInSettings;
            model.InfoIcon = InfoIcon;
            model.CustomerAreaIds = CustomerAreaIds?.ToList();
            model.IsSetValue = IsSetValue;
            model.IsLoadedFromFile = IsLoadedFromFile;
            return model;
        }
    }
}
