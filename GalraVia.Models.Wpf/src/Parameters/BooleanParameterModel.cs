using System.Collections.Generic;
using System.Linq;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;

namespace GalraVia.Models.Wpf.Parameters
{
    /// <summary>
    /// On/off parameter: the device value 0 is off, any other number on. The device value is
    /// written as "1" or "0".
    /// </summary>
    public class BooleanParameterModel : BaseRangeParameterModel<bool>
    {
        public override object Clone()
        {
            var model = new BooleanParameterModel();
            return Copy(model);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            // A default pair means no value was given, so the parameter starts off.
            var value = parameterPair.Equals(default(KeyValuePair<string, string>)) ? GetNamedValue(false, "0") : (NamedValue<bool>)ConvertValue(parameterPair.Value, parameterValueConverterSet);

            SetValue(value, false);
            if (alsoSetLoadedValue)
            {
                SetLoadedValue(value, false);
            }
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            var value = string.IsNullOrWhiteSpace(stringValue) ? GetNamedValue(false, "0") : (NamedValue<bool>)ConvertValue(stringValue, parameterValueConverterSet);

            SetValue(value, false);
            SetLoadedValue(value, false);
        }

        public override object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            return GetNamedValue(valueConverterSet.ConvertRangeValue(value, IOLinkDataType) != 0, value);
        }

        public override object DataValue => Value == null ? null : (Value.Value ? "1" : "0");

        /// <summary>
        /// The range entry with that value, or a new entry named by the raw text.
        /// </summary>
        private NamedValue<bool> GetNamedValue(bool value, string name)
        {
            return _range.FirstOrDefault(x => x.Value == value) ?? new NamedValue<bool>() { Name = name, Value = value };
        }
    }
}
