/*
 * Extension helpers that turn nullable or loosely typed values into ints, mapping null to 0 or to
 * a null result.
 */
using System;
using System.Globalization;

namespace GalraVia.Shared.Tools
{
    public static class IntegerTools
    {
        /// <summary>
        /// Null becomes 0, so callers cannot tell it apart from a real zero.
        /// </summary>
        public static int ToInt(this int? item)
        {
            if (item.HasValue)
            {
                return item.Value;
            }

            return 0;
        }

        /// <summary>
        /// A parameter value (number or text) as an int; null when it is null or no number.
        /// Fractions are rounded.
        /// </summary>
        public static int? ToNullableInt(this object item)
        {
            if (item == null)
            {
                return null;
            }

            if (item is string text)
            {
                // With the invariant culture, " 2.5 " parses but "2,5" yields null;
                // Convert.ToInt32 then rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
                if (double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
                {
                    item = number;
                }
                else
                {
                    return null;
                }
            }

            // Too large values such as "1e10", or types with no int conversion, give null.
            try
            {
                return Convert.ToInt32(item, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return null;
            }
        }
    }
}
