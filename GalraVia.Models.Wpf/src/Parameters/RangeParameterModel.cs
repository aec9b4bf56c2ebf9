/*
 * Parameter whose value is a NamedValue<double> picked from Range. Incoming strings become doubles
 * through the converter set, and Range is searched for an entry with exactly that Value. When no
 * entry matches, a new NamedValue carrying the raw number is built instead, so values outside the
 * set can still be held. Init and SetDefaultValue store the result without sending save changes,
 * and ConvertValue only performs the lookup.
 */
using GalraVia.Shared;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System.Collections.Generic;
using System.Linq;

namespace GalraVia.Models.Wpf.Parameters
{
    public class RangeParameterModel : BaseRangeParameterModel<double>
    {
        public RangeParameterModel()
            : base()
        {
        }

        /// <summary>
        /// Clone passes a fresh instance to Copy and returns its result.
        /// </summary>
        public override object Clone()
        {
            var parameter = new RangeParameterModel();
            return Copy(parameter);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            // A default pair, with null key and value, means there is no stored value. In that
            // case the first Range entry is used, or null if Range is empty.
            if (!parameterPair.Equals(default(KeyValuePair<string, string>)))
            {
                //get value for interval according to IOLinkDataType of the parameter
                double currentValue = parameterValueConverterSet.ConvertRangeValue(parameterPair.Value, IOLinkDataType);
                var matchValue = Range.Where(x => x.Value == currentValue).FirstOrDefault();

                if (matchValue == null)
                {
                    //value not exists in value set or value set is not available -> set raw value
                    matchValue = new NamedValue<double>() { Name = parameterPair.Value, Value = currentValue };
                }
                SetValue(matchValue, false);

                if (alsoSetLoadedValue)
                {
                    SetLoadedValue(matchValue, false);
                }
            }
            else
            {
                SetValue(Range.FirstOrDefault(), false);

                if (alsoSetLoadedValue)
                {
                    SetLoadedValue(Range.FirstOrDefault(), false);
                }
            }

            // Program mode is recorded on both paths, after the values are set.
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            NamedValue<double> convertedValue = null;
            double currentValue = 0;

            // A blank string skips conversion, so currentValue stays 0 and normally produces the
            // fallback entry with Value 0.
            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                currentValue = parameterValueConverterSet.ConvertRangeValue(stringValue, IOLinkDataType);
                convertedValue = Range.Where(x => x.Value == currentValue).FirstOrDefault();
            }

            if (convertedValue == null)
            {
                //value not exists in value set or value set is not available -> set raw value
                convertedValue = new NamedValue<double>() { Name = currentValue.ToString(), Value = currentValue };
            }

            // A default replaces both the current and the loaded value, so the two start out
            // equal.
            SetValue(convertedValue, false);
            SetLoadedValue(convertedValue, false);
        }

        public override object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            // A null data type is passed here rather than IOLinkDataType. The result is null when
            // no Range entry matches, with no raw fallback.
            var convertedValue = valueConverterSet.ConvertRangeValue(value, null);
            return Range.Where(x => x.Value == convertedValue).FirstOrDefault();
        }
    }
}
