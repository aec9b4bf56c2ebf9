/*
 * Models a string parameter picked from the range of named values provided by
 * BaseRangeParameterModel. Init and SetDefaultValue convert the input, look up the range entry
 * with that value, and build a new NamedValue from the raw input when none matches. AdditionalText
 * is carried along by Copy.
 */
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalraVia.Models.Wpf.Parameters
{
    public class RangeStringParameterModel : BaseRangeParameterModel<string>
    {

        public string AdditionalText { get; set; }

        public override object Clone()
        {
            var model = new RangeStringParameterModel();
            return Copy(model);
        }

        protected RangeStringParameterModel Copy(RangeStringParameterModel model)
        {
            base.Copy(model);
            model.AdditionalText = AdditionalText;
            return model;
        }
        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            // A default pair means no entry was supplied, so the first range entry is used, or
            // null if the range is empty.
            if (!parameterPair.Equals(default(KeyValuePair<string, string>)))
            {
                var value = parameterValueConverterSet.ConvertRangeStringValue(parameterPair.Value);
                // String == compares content; the first matching entry wins.
                var item = _range.Where(x => x.Value == value).FirstOrDefault();
                if (item == null)
                {
                    // The fallback uses the raw string for both Name and Value, not the converted
                    // one.
                    item = new NamedValue<string>();
                    item.Name = parameterPair.Value;
                    item.Value = parameterPair.Value;
                }
                SetValue(item);
                if (alsoSetLoadedValue)
                    SetLoadedValue(item);
            }
            else
            {
                SetValue(Range.FirstOrDefault());
                if (alsoSetLoadedValue)
                    SetLoadedValue(Range.FirstOrDefault());
            }
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            // Unlike Init, there is no default check; the same item instance goes to both SetValue
            // and SetLoadedValue.
            var value = parameterValueConverterSet.ConvertRangeStringValue(stringValue);
            var item = _range.Where(x => x.Value == value).FirstOrDefault();
            if (item == null)
            {
                item = new NamedValue<string>();
                item.Name = stringValue;
                item.Value = stringValue;
            }
            SetValue(item);
            SetLoadedValue(item);
        }

        public override object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            return valueConverterSet.ConvertRangeStringValue(value);
        }
    }
}
