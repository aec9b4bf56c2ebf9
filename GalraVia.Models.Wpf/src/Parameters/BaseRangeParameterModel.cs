/*
 * Parameter model whose value is picked from a list of named entries, with the list filtered by
 * the rights of the current program mode. Range returns only the entries whose right for the
 * active mode is above ReadOnly, while GetCompleteRange returns the unfiltered list. Copy clones
 * every entry into the target, then picks the value and loaded value again from the cloned list by
 * matching the wrapped T, so the copy's selection points at its own entries. A mode change raises
 * Range again so that bound lists refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;

namespace GalraVia.Models.Wpf.Parameters
{
    public abstract class BaseRangeParameterModel<T> : ParameterModel<NamedValue<T>>
    {

        protected List<NamedValue<T>> _range = new List<NamedValue<T>>();

        /// <summary>
        /// Any mode other than developer, expert or service falls back to the user rights.
        /// </summary>
        private Func<NamedValue<T>, bool> GetProgramModeWhereClause()
        {
            if (_programMode == ProgramMode.GalraViaDeveloper)
                return x => x.GalraViaDeveloper > GalraViaRightsEnum.ReadOnly;
            else if (_programMode == ProgramMode.GalraViaExpert)
                return x => x.GalraViaExpert > GalraViaRightsEnum.ReadOnly;
            else if (_programMode == ProgramMode.GalraViaService)
                return x => x.GalraViaService > GalraViaRightsEnum.ReadOnly;

            return x => x.GalraViaUser > GalraViaRightsEnum.ReadOnly;
        }

        public List<NamedValue<T>> Range
        {
            // Builds a new filtered list on every read, so edits to the returned list leave _range
            // unchanged.
            get => _range.Where(GetProgramModeWhereClause()).ToList();
            set
            {
                _range = value;
                OnPropertyChanged(() => Range);
            }
        }
        
        /// <summary>
        /// Returns the backing list itself, not a copy, so changing it changes what Range yields.
        /// </summary>
        public List<NamedValue<T>> GetCompleteRange() => _range;

        protected BaseRangeParameterModel<T> Copy(BaseRangeParameterModel<T> model)
        {
            // Captures the wrapped values before base.Copy runs; default(T) is used when nothing
            // is selected.
            T valueString = default(T);
            if (Value != null)
            {
                valueString = Value.Value;
            }
            T loadedValueString = default(T);
            if (LoadedValue != null)
            {
                loadedValueString = LoadedValue.Value;
            }
            foreach (var range in _range)
            {
                model._range.Add((NamedValue<T>)range.Clone());
            }
            model = (BaseRangeParameterModel<T>)base.Copy(model);
            // Matches by T.Equals. When nothing was selected, the search is for default(T), which
            // can still find an entry holding that value. If nothing matches, the result is null.
            var newValue = model._range.Where(x => x.Value.Equals(valueString)).FirstOrDefault();
            var newLoadedValue = model._range.Where(x => x.Value.Equals(loadedValueString)).FirstOrDefault();
            // Sets the value on the copy returned.
            model.SetValue(newValue, false);
            model.SetLoadedValue(newLoadedValue, false);
            return model;
        }

        public override bool HasDifferentValues
        {
            get
            {
                // Two nulls count as equal and a single null counts as different; otherwise the
                // wrapped T values are compared, not the NamedValue instances.
                if (Value == null && LoadedValue == null)
                    return false;
                else if (Value == null || LoadedValue == null)
                    return true;

                return !Value.Value.Equals(LoadedValue.Value);
            }
            // The setter ignores its argument and only raises a change notification.
            set => OnPropertyChanged(() => HasDifferentValues);
        }

        public override bool IsSentToDevice
        {
            // True only after the base's _wasChangedOnce flag has been set and the value matches
            // the loaded value again.
            get => !HasDifferentValues && _wasChangedOnce;
            set => OnPropertyChanged(() => IsSentToDevice);
        }

        public override object DataValue
        {
            get
            {
                // Null when no entry is selected.
                return Value?.Value.ToString();
            }
        }

        public override void OnProgrammModeChanged(object sender, ProgrammModeChangedEventArgs e)
        {
            base.OnProgrammModeChanged(sender, e);
            OnPropertyChanged(() => Range);
        }
    }
}
