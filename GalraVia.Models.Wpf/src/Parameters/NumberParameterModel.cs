/*
 * Models a numeric parameter stored in scaled device units. Value is clamped to Minimum and
 * Maximum times Multiplicator, while DisplayedValue and the text output divide by Multiplicator
 * for display. TextDisplayValue either renders the number as a hex byte string for an IO-Link data
 * type, or rounds it to Decimals places with StringFormat. Decimals itself depends on the IO-Link
 * display format or on the size of Multiplicator. Init and SetDefaultValue fall back to zero or
 * the scaled minimum when no input is given, and HasDifferentValues compares value and loaded
 * value with null handling.
 */
using GalraVia.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GalraVia.Shared.ValueConverterSets;
using System.Globalization;
using GalraVia.Models.Wpf.Parameters;
using JALVARIO;

namespace GalraVia.Models.Wpf.Parameters
{
    public class NumberParameterModel : ParameterModel<double?>
    {
        /// <summary>
        /// The bounds are in display units; the Value setter multiplies them by Multiplicator
        /// before clamping.
        /// </summary>
        private double _maximum;
        private double _minimum;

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

        public IOLinkDataTypeEnum IOLinkDataType { get; set; }

        public IOLinkDisplayFormatsEnum IOLinkDisplayFormat { get; set; }

        public bool UseIOLinkFormat { get; set; }

        public override double? Value
        {
            get => base.Value;
            set
            {
                // Null passes through; any other value is clamped between Minimum*Multiplicator
                // and Maximum*Multiplicator. Example: Minimum 0, Maximum 10, Multiplicator 100
                // turns 1500 into 1000 and -5 into 0. If Minimum exceeds Maximum, the upper bound
                // wins.
                base.Value = value == null ? (double?)null : Math.Min(Maximum * Multiplicator, Math.Max(value.Value, Minimum * Multiplicator));
                OnPropertyChanged(() => HasDifferentValues);
            }
        }

        public override double? DisplayedValue
        {
            get => Value / Multiplicator;
            set
            {
                // With IO-Link formatting the typed value is scaled but not rounded; otherwise it is
                // scaled and rounded to a whole device value.
                if (UseIOLinkFormat)
                {
                    Value = value == null ? (double?)null : value.Value * Multiplicator;
                }
                else
                {
                    // Example with Multiplicator 10: typing 2.34 gives 23.4, rounded to 23, and
                    // displayed back as 2.3. Math.Round rounds midpoints to even, so 2.25 gives
                    // 22.5 and then 22.
                    Value = value == null ? (double?)null : Math.Round((value.Value * Multiplicator), 0);
                }
                OnPropertyChanged(() => DisplayedValue);
            }
        }

        public override double? DisplayedLoadedValue {
            get => base.DisplayedLoadedValue / Multiplicator;
            set
            {
                // Scales to device units without rounding before passing to LoadedValue.
                LoadedValue = value == null ? (double?)null : (value * Multiplicator);
                OnPropertyChanged(() => DisplayedLoadedValue);
            }
        }

        /// <summary>
        /// Formatted with the en-US culture so the decimal separator is always a point whatever the
        /// UI culture; a null Value formats as an empty string.
        /// </summary>
        public override object DataValue => string.Format(new CultureInfo("en-US"), "{0}", Value);

        #region Text Display Value

        /// <summary>
        /// Gets the text to display, considering the IOLink data type, if set.
        /// </summary>
        public string TextDisplayValue
        {
            // Hex output is used only when UseIOLinkFormat is on, the display format is Default
            // and a value exists. Every other case, including a data type not matched below, falls
            // through to the rounded decimal text, where a zero Multiplicator is treated as 1.
            get
            {
                var clsTMG = new clsTMGIOLUSBIF20();

                //check whether to use IOLink formatting
                if (UseIOLinkFormat && IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Default && Value.HasValue)
                {
                    //0=UIntegerT, 6=OctetStringT, 5=Float32T, 2=Integer16T, 1=UInteger16T, 4=Integer32T, 3=UInteger32T
                    if (IOLinkDataType == IOLinkDataTypeEnum.UIntegerT)
                    {
                        // The value is cut to one byte and widened to a two-byte short, so two
                        // bytes are printed. Reverse puts the most significant byte first on
                        // little-endian machines, since BitConverter follows machine byte order.
                        byte[] bytes = BitConverter.GetBytes((short)(byte)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);                        
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.OctetStringT)
                    {
                        // Written as the eight bytes of a double.
                        byte[] bytes = BitConverter.GetBytes((double)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.Float32T)
                    {
                        // Written as the four bytes of a float.
                        byte[] bytes = BitConverter.GetBytes((float)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.Integer16T)
                    {
                        byte[] bytes = BitConverter.GetBytes((Int16)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.UInteger16T)
                    {
                        byte[] bytes = BitConverter.GetBytes((UInt16)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.Integer32T)
                    {
                        byte[] bytes = BitConverter.GetBytes((int)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                    else if (IOLinkDataType == IOLinkDataTypeEnum.UInteger32T)
                    {
                        byte[] bytes = BitConverter.GetBytes((UInt32)Value.Value).Reverse().ToArray();
                        return clsTMG.Utils.GetHexStringFromBytes(ref bytes);
                    }
                }

                //default representation
                return Value.HasValue ? Math.Round(Value.Value / (Multiplicator == 0 ? 1 : Multiplicator), Decimals).ToString(StringFormat)
                    : "";
            }
        }

        protected string StringFormat
        {
            get
            {
                if (Decimals > 0)
                {
                    // Example: Decimals 2 gives 100, whose text "100" becomes "0.00" once the 1 is
                    // replaced, forcing two fixed places. Decimals of 0 or less use "#0".
                    var format = Math.Pow(10, Decimals).ToString().Replace("1", "0.");
                    return format;
                }

                return "#0";
            }
        }

        /// <summary>
        /// The listed IO-Link display formats get fixed place counts. Otherwise the count is the
        /// truncated base-10 log of Multiplicator, e.g. 1000 gives 3, 50 gives 1 and 1 gives 0.
        /// </summary>
        public int Decimals
        {
            get
            {
                if (UseIOLinkFormat)
                {
                    if (IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.TimeS)
                    {
                        return 0;
                    }
                    else if (IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Percent)
                    {
                        return 2;
                    }
                    else if (IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.Numerical)
                    {
                        return 3;
                    }
                    else if (IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.ValueScaledWith10ToPowerOfMinue3)
                    {
                        return 4;
                    }
                    else if (IOLinkDisplayFormat == IOLinkDisplayFormatsEnum.TimeInDayHourMinuteSecond)
                    {
                        return 6;
                    }
                    else
                    {
                        return (int)Math.Log10(Multiplicator);
                    }
                }
                else
                {
                    return (int)Math.Log10(Multiplicator);
                }
            }
        }
        #endregion

        public override object Clone()
        {
            var model = new NumberParameterModel();
            model = Copy(model);
            return model;
        }

        protected NumberParameterModel Copy(NumberParameterModel model)
        {
            
            // Fields are written directly, so the copy raises no change notifications for the
            // bounds. base.Copy runs last and its result is cast back.
            model._maximum = _maximum;
            model._minimum = _minimum;

            model.UseIOLinkFormat = UseIOLinkFormat;
            model.IOLinkDataType = IOLinkDataType;
            model.IOLinkDisplayFormat = IOLinkDisplayFormat;

            return (NumberParameterModel)base.Copy(model);
        }

        public override void Init(KeyValuePair<string, string> parameterPair, IParameterValueConverterSet parameterValueConverterSet, bool alsoSetLoadedValue, ProgramMode programMode)
        {
            // A default pair (null key and value) means no entry was supplied. Then 0 is used when
            // the range spans zero, otherwise the scaled minimum, e.g. Minimum 2 with
            // Multiplicator 10 gives 20. A supplied entry is stored as converted, without
            // multiplying by Multiplicator.
            if (!parameterPair.Equals(default(KeyValuePair<string, string>)))
                SetValue(parameterValueConverterSet.ConvertNumberValue(parameterPair.Value, IOLinkDataType, Decimals));
            else
                if (Maximum > 0 && Minimum < 0)
                    SetValue(0);
                else
                    SetValue(Minimum * Multiplicator);

            // The loaded value copies Value as read back after SetValue.
            if (alsoSetLoadedValue)
                SetLoadedValue(Value);
            _programMode = programMode;
        }

        public override void SetDefaultValue(string stringValue, IParameterValueConverterSet parameterValueConverterSet)
        {
            if (!string.IsNullOrWhiteSpace(stringValue))
            {
                // Here the converted default is multiplied by Multiplicator before storing. In
                // every branch the loaded value is then set from Value.
                SetValue(parameterValueConverterSet.ConvertNumberValue(stringValue, IOLinkDataType, Decimals) * Multiplicator);
            }
            else
            {
                if (Maximum > 0 && Minimum < 0)
                    SetValue(0);
                else
                    SetValue(Minimum * Multiplicator);
            }
            SetLoadedValue(Value);
        }
        /// <summary>
        /// Both null gives false and exactly one null gives true. Otherwise any gap larger than
        /// double.Epsilon, the smallest positive double, counts as different, so 1.0 against 1.0
        /// gives false.
        /// </summary>
        public override bool HasDifferentValues
        {
            get
            {
                if (Value != null || LoadedValue != null)
                {
                    if (Value != null && LoadedValue!=null)
                        return (Math.Abs(Value.Value - LoadedValue.Value) > double.Epsilon);
                    else
                        return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override object ConvertValue(string value, IParameterValueConverterSet valueConverterSet)
        {
            // Returns the converted number unscaled; nothing is stored.
            return valueConverterSet.ConvertNumberValue(value, IOLinkDataType, Decimals);
        }
    }
}
