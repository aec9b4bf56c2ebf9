/*
 * Parameter model whose stored string value maps to a pair of numbers, X and Y, through an
 * injected converter set. Writing Value or LoadedValue decodes the string into the X/Y fields.
 * Writing ValueX or ValueY encodes both numbers back into the string through the converter's
 * reverse conversion, which keeps the string and the pair in step. Init or SetDefaultValue must
 * assign the converter set before any value is set, because every value setter calls it. Per-axis
 * flags compare the current and loaded coordinates.
 */
using System.Collections.Generic;
using GalraVia.Shared.ValueConverterSets;
using GalraVia.Shared.Enums;

namespace GalraVia.Models.Wpf.Parameters
{
    public class LinearParameterModel : ParameterModel<string>
    {
        private double _maximum;
        private double _minimum;
        /// <summary>
        /// Clones share this instance by reference; Copy does not create a new converter set.
        /// </summary>
        private IParameterValueConverterSet _parameterValueConverterSet;
        /// <summary>
        /// Cached X and Y decoded from Value; SetValue and the ValueX/ValueY setters keep them up
        /// to date.
        /// </summary>
        private double _valueX { get; set; }
        private double _valueY { get; set; }
        /// <summary>
        /// Coordinates decoded from LoadedValue; the per-axis difference flags use them.
        /// </summary>
        private double _loadedValueX { get; set; }
        private double _loadedValueY { get; set; }

        public double Maximum
        {
            get => _maximum;
            set
            {
                _maximum = value;
                OnPropertyChanged(() => Maximum);
            }
        }

        public double Minimum
        {
            get => _minimum;
            set
            {
                _minimum = value;
                OnPropertyChanged(() => Minimum);
            }
        }

        public override object Clone()
        {
            var model = new LinearParameterModel();
            return Copy(model);
        }

        private LinearParameterModel Copy(LinearParameterModel model)
        {
            // Assigns the private fields directly rather than through the setters, so the copy
            // does not encode a string or raise notifications before base.Copy is called.
            model._parameterValueConverterSet = _parameterValueConverterSet;
            model._valueX = _valueX;
            model._valueY = _valueY;
            model._loadedValueX = _loadedValueX;
            model._loadedValueY = _loadedValueY;
            model._maximum = _maximum;
            model._minimum = _minimum;
            return (LinearParameterModel)base.Copy(model);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            _parameterValueConverterSet = parameterValueConverterSet;
            // Value is set before the loaded value so that both decode with the converter stored
            // just above; the mode is stored last.
            SetValue(parameterPair.Value, false);
            if (alsoSetLoadedValue)
            {
                SetLoadedValue(parameterPair.Value, false);
            }
            _programMode = programMode;
        }

        protected override void SetValue(object value, bool sendSaveChanged)
        {
            // A null is replaced by a fixed default string, so the converter always receives a
            // string from this path.
            if (value is null)
            {
                value = "00000000";
            }

            base.SetValue(value, sendSaveChanged);

            // Decodes Value as the base stored it. The result is indexed [0] for X and [1] for Y.
            // The backing fields are written instead of ValueX/ValueY because those setters would
            // call CalculateNewValue and encode the string again.
            var newValLinear = _parameterValueConverterSet.ConvertLinearValue(Value);
            _valueX = newValLinear[0];
            _valueY = newValLinear[1];
            OnPropertyChanged(() => ValueX);
            OnPropertyChanged(() => ValueY);
            OnPropertyChanged(() => XValueIsDifferent);
            OnPropertyChanged(() => YValueIsDifferent);
        }

        protected override void SetLoadedValue(object value, bool sendSaveChanged)
        {
            // Unlike SetValue, no default replaces a null; the converter receives LoadedValue as
            // it is.
            base.SetLoadedValue(value, sendSaveChanged);

            var newValLinear = _parameterValueConverterSet.ConvertLinearValue(LoadedValue);
            _loadedValueX = newValLinear[0];
            _loadedValueY = newValLinear[1];
            OnPropertyChanged(() => LoadedValueX);
            OnPropertyChanged(() => LoadedValueY);
            OnPropertyChanged(() => XValueIsDifferent);
            OnPropertyChanged(() => YValueIsDifferent);
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            // Passes the same string to both setters, so a non-null string gives the current and
            // loaded sides identical text. A null becomes the default only on the current side.
            _parameterValueConverterSet = parameterValueConverterSet;

            SetValue(stringValue, false);
            SetLoadedValue(stringValue, false);
        }

        private void CalculateNewValue()
        {
            // Encodes both coordinates together, so changing one axis rebuilds the string from the
            // new value and the other axis's current value.
            var newValLinear = _parameterValueConverterSet.ReverseConvertLinearValue(new List<double>() { ValueX, ValueY });
            Value = newValLinear;
        }

        public override bool HasDifferentValues
        {
            // Compares the strings by content through the string operator, not the decoded
            // numbers.
            get => Value != LoadedValue;
        }

        public override object DataValue
        {
            get
            {
                return Value;
            }
        }

        public bool XValueIsDifferent
        {
            // Exact double comparison of the decoded X values.
            get => _valueX != _loadedValueX;
        }

        public bool YValueIsDifferent => _valueY != _loadedValueY;

        public double ValueX
        {
            get => _valueX;
            set
            {
                // Notifies X first, then rebuilds the string, then refreshes the X flag.
                _valueX = value;
                OnPropertyChanged(() => ValueX);
                CalculateNewValue();
                OnPropertyChanged(() => XValueIsDifferent);
            }
        }

        public double ValueY
        {
            get => _valueY;
            set
            {
                _valueY = value;
                OnPropertyChanged(() => ValueY);
                CalculateNewValue();
                OnPropertyChanged(() => YValueIsDifferent);
            }
        }

        public double LoadedValueX
        {
            get => _loadedValueX;
            set
            {
                // Changes only the cached coordinate and the flag; the LoadedValue string is not
                // re-encoded.
                _loadedValueX = value;
                OnPropertyChanged(() => LoadedValueX);
                OnPropertyChanged(() => XValueIsDifferent);
            }
        }

        public double LoadedValueY
        {
            get => _loadedValueY;
            set
            {
                _loadedValueY = value;
                OnPropertyChanged(() => LoadedValueY);
                OnPropertyChanged(() => YValueIsDifferent);
            }
        }
    }
}
