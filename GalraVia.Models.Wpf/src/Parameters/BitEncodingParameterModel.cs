/*
 * Keeps a parameter whose value is a bit field in sync with a list of combo boxes, one per bit.
 * Each box added to BitListValue gets a PropertyChanged handler, so picking an option rebuilds the
 * number through ConvertBitList and stores it with SetValue. In the other direction, SetValue and
 * SetLoadedValue decode the stored numbers back into the boxes with RefreshBitList. GetValue and
 * GetLoadedValue recompute their fields from the boxes on every read, so the box list is what both
 * values are read from. Clone copies the boxes one by one into a fresh model.
 */
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GalraVia.Models.Wpf.Parameters
{
    public class BitEncodingParameterModel : ParameterModel<long>
    {
        /// <summary>
        /// Re-entrancy guards. While RefreshBitList writes into the boxes, a box that raises a
        /// Value change can lead back into SetValue or SetLoadedValue, and these flags stop that
        /// nested call from starting another refresh.
        /// </summary>
        private bool _isRefresh;
        private bool _isRefreshLoaded;

        /// <summary>
        /// One entry per encoded bit. Each entry's BitNumber selects a bit in a 32-bit word, so it
        /// must lie between 0 and 31 or the BitArray indexer in ConvertBitList and RefreshBitList
        /// throws.
        /// </summary>
        private ObservableCollection<NamedValueComboBox> _bitListValue = new ObservableCollection<NamedValueComboBox>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BitEncodingParameterModel"/> class.
        /// </summary>
        public BitEncodingParameterModel()
        {
            // Subscribing here means every box later added to this collection, including those
            // added by Copy, gets OnNamedValuePropertyChanged attached, and every removed box gets
            // it detached.
            _bitListValue.CollectionChanged += OnCollectionValueChanged;
        }


        /// <summary>
        /// Only Add and Remove actions change subscriptions. Reset, Replace and Move are ignored
        /// here.
        /// </summary>
        private void OnCollectionLoadedValueChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is NamedValueComboBox)
                    {
                        ((NamedValueComboBox)item).PropertyChanged += OnLoadedNamedValuePropertyChanged;
                    }
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is NamedValueComboBox)
                    {
                        ((NamedValueComboBox)item).PropertyChanged -= OnLoadedNamedValuePropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a box reporting a Value change by rebuilding the loaded number from every
        /// box's LoadedValue. It then raises notifications so bindings re-read the difference flag,
        /// the displayed value and the loaded value.
        /// </summary>
        private void OnLoadedNamedValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                SetLoadedValue(ConvertBitList(_bitListValue, true));
                OnPropertyChanged(() => HasDifferentValues);
                OnPropertyChanged(() => DisplayedValue);
                OnPropertyChanged(() => LoadedValue);
            }
        }

        /// <summary>
        /// When a box's selection changes, this rebuilds the number from all boxes and stores it
        /// with sendSaveChanged set, then notifies bindings. If this runs during a refresh,
        /// _isRefresh stops SetValue from writing back into the boxes again.
        /// </summary>
        private void OnNamedValuePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Value"))
            {
                SetValue(ConvertBitList(_bitListValue, false), true);
                OnPropertyChanged(() => HasDifferentValues);
                OnPropertyChanged(() => DisplayedValue);
                OnPropertyChanged(() => Value);
            }
        }

        /// <summary>
        /// Same Add/Remove bookkeeping as the loaded-value variant. Other collection actions change
        /// no subscriptions.
        /// </summary>
        private void OnCollectionValueChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    if (item is NamedValueComboBox)
                    {
                        ((NamedValueComboBox)item).PropertyChanged += OnNamedValuePropertyChanged;
                    }
                }
            }
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    if (item is NamedValueComboBox)
                    {
                        ((NamedValueComboBox)item).PropertyChanged -= OnNamedValuePropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the bit list value.
        /// </summary>
        /// <value>
        /// The bit list value.
        /// </value>
        public ObservableCollection<NamedValueComboBox> BitListValue
        {
            get => _bitListValue;
            set
            {
                _bitListValue = value;
                OnPropertyChanged(() => BitListValue);
            }
        }

        protected override long ConvertToT(object value)
        {
            return base.ConvertToT(value);
        }

        protected override long GetValue()
        {
            // The stored value is always recomputed from the combo boxes, so the bit list takes
            // priority over a value set earlier. It is kept as a long like every set value, so
            // HasDifferentValues compares like with like.
            _value = (long)ConvertBitList(_bitListValue, false);
            return base.GetValue();
        }

        /// <summary>
        /// Packs the boxes into an int. It starts from 32 cleared bits and sets bit BitNumber when
        /// the chosen option (LoadedValue or Value, picked by loadedValue) has value 1; any other
        /// option, or none, clears it. Example: boxes on bits 0 and 3 set to 1 and a box on bit 1
        /// set to 0 give 1 + 8 = 9. If two boxes share a BitNumber, the later one wins. Bits
        /// without a box stay 0, and a set bit 31 makes the result negative.
        /// </summary>
        private int ConvertBitList(ObservableCollection<NamedValueComboBox> bitList, bool loadedValue)
        {
            const int initValue = 0;
            var resultBitArray = new BitArray(new int[1] { initValue });

            foreach (var singleBit in bitList)
            {
                if (loadedValue)
                {
                    if (singleBit.LoadedValue != null && singleBit.LoadedValue.Value.Equals(1))
                    {
                        resultBitArray[singleBit.BitNumber] = true;
                    }
                    else
                    {
                        resultBitArray[singleBit.BitNumber] = false;
                    }
                }
                else
                {
                    if (singleBit.Value != null && singleBit.Value.Value.Equals(1))
                    {
                        resultBitArray[singleBit.BitNumber] = true;
                    }
                    else
                    {
                        resultBitArray[singleBit.BitNumber] = false;
                    }
                }
            }

            var newValue = new int[1];
            // CopyTo writes bit 0 of the array as the lowest bit of element 0, so bit indices map
            // directly to powers of two.
            resultBitArray.CopyTo(newValue, 0);

            return newValue[0];
        }

        /// <summary>
        /// Like GetValue, this overwrites the loaded field from the boxes' LoadedValue selections
        /// before handing off to the base getter.
        /// </summary>
        protected override long GetLoadedValue()
        {
            _loadedValue = (long)ConvertBitList(_bitListValue, true);
            return base.GetLoadedValue();
        }

        /// <summary>
        /// Stores the value, then pushes both stored numbers back into the boxes. The flag is set
        /// before the refresh because writing a box's Value can come back through
        /// OnNamedValuePropertyChanged into this method. The nested call then only stores the
        /// recomputed number.
        /// </summary>
        protected override void SetValue(object value, bool sendSaveChanged)
        {
            base.SetValue(value, sendSaveChanged);
            if (!_isRefresh)
            {
                _isRefresh = true;
                RefreshBitList(_bitListValue);
                _isRefresh = false;
            }

        }

        /// <summary>
        /// Same pattern for the loaded value, with its own flag, so a refresh started from SetValue
        /// does not block SetLoadedValue's own refresh.
        /// </summary>
        protected override void SetLoadedValue(object value, bool sendSaveChanged)
        {
            base.SetLoadedValue(value, sendSaveChanged);
            if (!_isRefreshLoaded)
            {
                _isRefreshLoaded = true;
                RefreshBitList(_bitListValue);
                _isRefreshLoaded = false;
            }
        }

        /// <summary>
        /// Decodes both _value and _loadedValue into the boxes, whichever setter called it. Each
        /// number is converted to an int and split into 32 bits. Every box gets the option whose
        /// value is 1 if its bit is set, otherwise the option whose value is 0. Example: _value 5
        /// selects 1 for the boxes on bits 0 and 2 and 0 for the rest. A null number sets every box
        /// to its 0 option, and a box lacking a matching option gets null. Convert.ToInt32 throws
        /// OverflowException outside the int range.
        /// </summary>
        public void RefreshBitList(ObservableCollection<NamedValueComboBox> bitList)
        {
            if (_value != null)
            {
                var value = Convert.ToInt32(_value);
                var resultBitArray = new BitArray(new int[1] { value });

                foreach (var singleBit in bitList)
                {
                    if (resultBitArray[singleBit.BitNumber])
                    {
                        singleBit.Value = singleBit.ComboBoxValues.Where(x => x.Value.Equals(1)).FirstOrDefault();
                    }
                    else
                    {
                        singleBit.Value = singleBit.ComboBoxValues.Where(x => x.Value.Equals(0)).FirstOrDefault();
                    }

                }
            }
            else
            {
                foreach (var singleBit in bitList)
                {
                    singleBit.Value = singleBit.ComboBoxValues.Where(x => x.Value.Equals(0)).FirstOrDefault();
                }
            }
            if (_loadedValue != null)
            {


                var value = Convert.ToInt32(_loadedValue);
                var resultBitArray = new BitArray(new int[1] { value });

                foreach (var singleBit in bitList)
                {
                    if (resultBitArray[singleBit.BitNumber])
                    {
                        singleBit.LoadedValue = singleBit.ComboBoxValues.Where(x => x.Value.Equals(1)).FirstOrDefault();
                    }
                    else
                    {
                        singleBit.LoadedValue = singleBit.ComboBoxValues.Where(x => x.Value.Equals(0)).FirstOrDefault();
                    }
                }
            }
            else
            {
                foreach (var singleBit in bitList)
                {
                    singleBit.LoadedValue = singleBit.ComboBoxValues.Where(x => x.Value.Equals(0)).FirstOrDefault();
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether this instance has different values.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has different values; otherwise, <c>false</c>.
        /// </value>
        public override bool HasDifferentValues => !Equals(_value, _loadedValue);

        /// <summary>
        /// Builds an empty model and lets Copy fill in the base state and the cloned boxes.
        /// </summary>
        public override object Clone()
        {
            var model = new BitEncodingParameterModel();
            return Copy(model);
        }

        /// <summary>
        /// Copies the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        protected BitEncodingParameterModel Copy(BitEncodingParameterModel model)
        {
            // Base state is copied first. Each box clone is then added to the new model's list,
            // which fires that model's CollectionChanged handler and hooks the clone to the new
            // model rather than to this one.
            base.Copy(model);
            foreach (var item in BitListValue)
            {
                model.BitListValue.Add((NamedValueComboBox)item.Clone());
            }
            return model;
        }

        /// <summary>
        /// Converts the pair's string with ConvertBitEncodingValue and stores it, which also
        /// refreshes the boxes. The loaded value is set only when alsoSetLoadedValue is true, and
        /// the program mode is recorded after the value.
        /// </summary>
        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            var value = parameterValueConverterSet.ConvertBitEncodingValue(parameterPair.Value);

            SetValue(value);
            _programMode = programMode;

            if (alsoSetLoadedValue)
                SetLoadedValue(value);
        }

        /// <summary>
        /// Empty or whitespace strings leave both values untouched. Otherwise the same converted
        /// number is stored as both value and loaded value.
        /// </summary>
        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                var value = parameterValueConverterSet.ConvertBitEncodingValue(stringValue);
                SetValue(value);
                SetLoadedValue(value);
            }
        }

        /// <summary>
        /// Only converts the string; nothing is stored or refreshed.
        /// </summary>
        public override object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            return valueConverterSet.ConvertBitEncodingValue(value);
        }
    }
}
