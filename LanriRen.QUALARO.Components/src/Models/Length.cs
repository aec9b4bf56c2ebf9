using System;
using System.Globalization;

namespace LanriRen.QUALARO.Components.Models
{
    /// <summary>
    /// Length of a line in a <see cref="LinkLayout"/> and how its value is read: absolute units
    /// ("40" or "40px"), millimetres ("5mm"), percent of the panel ("25%"), a multiple of the
    /// layout's default length ("1.5x"), a weight of the free space ("2*", "*"), or inferred from
    /// the neighbours ("auto" or nothing).
    /// </summary>
    [Serializable]
    public struct Length
    {
        /// <summary>
        /// Device-independent units per millimetre (96 per inch).
        /// </summary>
        private const double UnitsPerMillimetre = 96.0 / 25.4;

        public double Value { get; }
        public LengthType Type { get; }

        public Length(double value, LengthType type)
        {
            Value = value;
            Type = type;
        }

        /// <summary>
        /// Reads the text forms listed above. Null, empty and "auto" give an inferred length.
        /// Numbers use the invariant culture; anything else throws a FormatException.
        /// </summary>
        public static Length Parse(string source)
        {
            var text = source?.Trim() ?? string.Empty;

            if (text.Length == 0 || text.Equals("auto", StringComparison.OrdinalIgnoreCase))
            {
                return new Length(0, LengthType.Inferred);
            }

            if (text == "*")
            {
                return new Length(1, LengthType.Weight);
            }

            if (text.EndsWith("*"))
            {
                return new Length(ParseNumber(text.Substring(0, text.Length - 1)), LengthType.Weight);
            }

            if (text.EndsWith("%"))
            {
                return new Length(ParseNumber(text.Substring(0, text.Length - 1)), LengthType.Relative);
            }

            if (text.EndsWith("x", StringComparison.OrdinalIgnoreCase))
            {
                return new Length(ParseNumber(text.Substring(0, text.Length - 1)), LengthType.Multiplier);
            }

            if (text.EndsWith("mm", StringComparison.OrdinalIgnoreCase))
            {
                return new Length(ParseNumber(text.Substring(0, text.Length - 2)) * UnitsPerMillimetre, LengthType.Absolute);
            }

            if (text.EndsWith("px", StringComparison.OrdinalIgnoreCase))
            {
                return new Length(ParseNumber(text.Substring(0, text.Length - 2)), LengthType.Absolute);
            }

            return new Length(ParseNumber(text), LengthType.Absolute);
        }

        private static double ParseNumber(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The text form that <see cref="Parse"/> reads back.
        /// </summary>
        public override string ToString()
        {
            var value = Value.ToString(CultureInfo.InvariantCulture);

            switch (Type)
            {
                case LengthType.Absolute:
                    return value;
                case LengthType.Relative:
                    return value + "%";
                case LengthType.Multiplier:
                    return value + "x";
                case LengthType.Weight:
                    return value + "*";
                default:
                    return "auto";
            }
        }
    }
}
