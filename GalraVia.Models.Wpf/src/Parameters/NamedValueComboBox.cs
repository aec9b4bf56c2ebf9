/*
 * Named value that also holds a loaded value, a bit number and a list of nested option entries for
 * editing in a combo box. Changing Value or LoadedValue also raises HasDifferentValues, which
 * compares the two with Equals and treats two nulls as equal. Clone creates the concrete type and
 * deep-copies the option list by cloning each entry. NamedValueComboBox fixes both type arguments
 * to int-based entries.
 */
using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.Parameters;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Parameters
{
    public class NamedValueComboBox : NamedValueComboBoxTemp<NamedValue<int>, int>
    {
        public override object Clone()
        {
            // Creates the concrete type so that Copy fills a NamedValueComboBox and not the
            // generic base.
            var model = new NamedValueComboBox();
            return Copy(model);
        }
    }

    public class NamedValueComboBoxTemp<T, TComboBoxValue> : NamedValue<T>
    {
        protected ObservableCollection<NamedValue<TComboBoxValue>> _comboBoxValues;
        protected T _loadedValue;
        protected int _bitNumber;
        public NamedValueComboBoxTemp()
        {
            // Created in the constructor so that Copy can add to the target's list without a null
            // check.
            _comboBoxValues = new ObservableCollection<NamedValue<TComboBoxValue>>();
        }

        public ObservableCollection<NamedValue<TComboBoxValue>> ComboBoxValues
        {
            get => _comboBoxValues;
            set
            {
                _comboBoxValues = value;
                OnPropertyChanged(()=> ComboBoxValues);
            }
        }

        protected override void OnPropertyChanged(PropertyName property)
        {
            base.OnPropertyChanged(property);
            // When the changed property is Value or LoadedValue, the derived HasDifferentValues
            // flag is raised as well, so bound views refresh it.
            if(property.Equals<T>(()=>LoadedValue) || property.Equals<T>(()=> Value))
            {
                OnPropertyChanged(() => HasDifferentValues);
            }
        }

        public T LoadedValue
        {
            get => _loadedValue;
            set
            {
                _loadedValue = value;
                OnPropertyChanged(() => LoadedValue);
            }
        }

        public int BitNumber
        {
            get => _bitNumber;
            set
            {
                _bitNumber = value;
                OnPropertyChanged(() => BitNumber);
            }
        }

        public override object Clone()
        {
            var model = new NamedValueComboBoxTemp<T, TComboBoxValue>();
            return Copy(model);
        }

        public bool HasDifferentValues
        {
            get
            {
                // For a value-type T only the last branch can apply; for a reference type, two
                // nulls give false.
                if (_value == null && _loadedValue != null)
                    return true;
                else if (_value != null && _loadedValue == null)
                    return true;
                else if (_value != null && _loadedValue != null)
                {
                    return !_value.Equals(_loadedValue);
                }

                return false;
            }
        }

        protected NamedValueComboBoxTemp<T, TComboBoxValue> Copy(NamedValueComboBoxTemp<T, TComboBoxValue> model)
        {
            // Fills the base fields first. The returned reference is the same model, so it is not
            // used.
            base.Copy(model);
            model._bitNumber = _bitNumber;
            // The loaded value is assigned rather than cloned, so for reference types the copy
            // shares that object with the source.
            model._loadedValue = _loadedValue;
            foreach (var comboBoxValue in _comboBoxValues)
            {
                // Each option is cloned and appended, which makes the copy's list independent of
                // the source's list; items already in the target stay.
                model._comboBoxValues.Add((NamedValue<TComboBoxValue>)comboBoxValue.Clone());
            }
            return model;
        }
    }
}
