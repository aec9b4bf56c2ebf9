using System;
using System.Globalization;
using GalraVia.Shared.Enums;

namespace GalraVia.Shared.Tools
{
    public static class EnumTools
    {
        /// <summary>
        /// Reads the number at <paramref name="start"/> (length characters) of a device answer as
        /// a value of <typeparamref name="T"/>, e.g. the state digits of the U15 answer. Null when
        /// the text is too short or holds no number there.
        /// </summary>
        public static T? ExtractAndParseToEnum<T>(this string text, int start, int length = 1)
            where T : struct, Enum
        {
            if (text == null || start < 0 || start + length > text.Length)
            {
                return null;
            }

            if (!int.TryParse(text.Substring(start, length), NumberStyles.None, CultureInfo.InvariantCulture, out int number))
            {
                return null;
            }

            return number.ToEnum<T>();
        }

        public static T ToEnum<T>(this int value)
            where T : struct, Enum
        {
            return (T) Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// The module type's name for display: the enum name with '_' as a blank
        /// (MV30_IS_ProportionalValve gives "MV30 IS ProportionalValve"). Without a module type the
        /// device code is the name.
        /// </summary>
        public static string ToCorrectedString(this ModuleType? moduleType, int? a2Value = null, string deviceCode = null)
        {
            if (!moduleType.HasValue)
            {
                return deviceCode;
            }

            return moduleType.Value.ToString().Replace('_', ' ');
        }
    }
}
