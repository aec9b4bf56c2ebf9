/*
 * Range parameter over doubles that never carries an initial or loaded value: Init and
 * SetDefaultValue clear both sides and ignore the string and converter passed in. Any selection
 * therefore counts as a pending change. The button label is the name of the visible entry whose
 * value is 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;

namespace GalraVia.Models.Wpf.Parameters
{
    public class WriteOnlyParameterModel : BaseRangeParameterModel<double>
    {
        public override object Clone()
        {
            var model = new WriteOnlyParameterModel();
            model = Copy(model);
            return model;
        }

        protected WriteOnlyParameterModel Copy(WriteOnlyParameterModel model)
        {
            // Copies the two IOLink fields, then lets the range copy clone the entries and pick
            // the selection again by value.
            model.IOLinkDataType = IOLinkDataType;
            model.IOLinkDisplayFormat = IOLinkDisplayFormat;
            return (WriteOnlyParameterModel)base.Copy(model);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            SetValue(null, false);
            SetLoadedValue(null, false);
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            SetValue(null, false);
            SetLoadedValue(null, false);
        }

        public override bool HasDifferentValues
        {
            // Reports a difference whenever something is selected, because Init and
            // SetDefaultValue leave the loaded side null.
            get => Value != null;
        }

        /// <summary>
        /// Searches the mode-filtered Range with an exact comparison to 1, so the label is null
        /// when that entry is hidden in the current mode or absent.
        /// </summary>
        public string ButtonText => Range?.Where(x => x.Value == 1)?.FirstOrDefault()?.Name;
    }
}
