/*
 * Models a free-text parameter: input is run through ConvertTextValue and stored, and difference
 * detection ignores null-character padding.
 */
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System;
using System.Collections.Generic;

namespace GalraVia.Models.Wpf.Parameters
{
    public class TextParameterModel : ParameterModel<string>
    {
        public override object Clone()
        {
            var model = new TextParameterModel();
            return Copy(model);
        }

        private TextParameterModel Copy(TextParameterModel model)
        {
            return (TextParameterModel)base.Copy(model);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            // The converted value is stored as the current value, and also as the loaded value
            // when alsoSetLoadedValue is set.
            var value = parameterValueConverterSet.ConvertTextValue(parameterPair.Value);
            SetValue(value);
            if (alsoSetLoadedValue)
                SetLoadedValue(value);
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            var value = parameterValueConverterSet.ConvertTextValue(stringValue);
            SetValue(value);
            SetLoadedValue(value);
        }

        /// <summary>
        /// Leading and trailing '\0' characters are trimmed before comparing, so "ab\0\0" equals
        /// "ab". Two nulls count as equal, but null and an empty string differ.
        /// </summary>
        public override bool HasDifferentValues => Value?.Trim('\0') != LoadedValue?.Trim('\0');
    }
}
