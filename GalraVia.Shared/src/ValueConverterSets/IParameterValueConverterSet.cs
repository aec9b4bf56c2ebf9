using System.Collections.Generic;
using GalraVia.Shared.Enums;

namespace GalraVia.Shared.ValueConverterSets
{
    /// <summary>
    /// Convert methods parse a stored string into a typed value, optionally shaped by the IO-Link
    /// data type. Each ReverseConvert method turns a value back into that string form, so each pair
    /// must stay mutually consistent.
    /// </summary>
    public interface IParameterValueConverterSet
    {
        /// <param name="value">The value to convert</param>
        /// <param name="decimals">The decimals to round to</param>
        double ConvertNumberValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null, int? decimals = null);
        /// <param name="value">The value to convert</param>
        double ConvertRangeValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null);
        /// <param name="value">The value to convert</param>
        string ConvertRangeStringValue(string value);
        /// <param name="value">The value to convert</param>
        string ConvertTextValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null);

        /// <param name="value">The value to convert</param>
        long ConvertBitEncodingValue(string value);

        /// <summary>
        /// Returns several numbers parsed from one string, unlike the other converters, which each
        /// return a single value.
        /// </summary>
        List<double> ConvertLinearValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null);

        /// <param name="value">The value to convert</param>
        string ReverseConvertNumberValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);
        /// <param name="value">The value to convert</param>
        string ReverseConvertRangeValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);
        /// <param name="value">The value to convert</param>
        string ReverseConvertRangeStringValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);
        /// <param name="value">The value to convert</param>
        /// <param name="byteLength">The amount of bytes to convert</param>
        string ReverseConvertTextValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null, int byteLength = 0);

        /// <param name="value">The value to convert</param>
        string ReverseConvertBitEncodingValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);

        /// <param name="value">The value to convert</param>
        string ReverseConvertWriteOnlyValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);

        /// <param name="value">The value to convert</param>
        string ReverseConvertLinearValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null);
    }
}
