/*
 * Converts parameter values that arrive as plain decimal text, along with a two-coefficient linear
 * pair packed as digit characters. Forward methods parse with Convert, using en-US formatting for
 * doubles. The linear pair is read as two signed 16-bit hex words, each scaled down by 100, and
 * ReverseConvertLinearValue builds the same character form back. Every other reverse method throws
 * NotSupportedException.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NLog;
using GalraVia.Shared.Enums;

namespace GalraVia.Shared.ValueConverterSets
{
    public class SerialParameterValueConverterSet : IParameterValueConverterSet
    {
        /// <summary>
        /// Used only by the two linear conversions to log each result.
        /// </summary>
        private Logger _logger;

        public SerialParameterValueConverterSet()
        {
            _logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Parses decimal text in the current culture; Convert.ToInt64 returns 0 for a null string.
        /// </summary>
        public long ConvertBitEncodingValue(string value)
        {
            return Convert.ToInt64(value);
        }

        public List<double> ConvertLinearValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return new List<double>() { 0.0, 0.0 };
            }

            // Each character minus '0' becomes one hex digit. '0' to '9' give 0 to 9, and ':' to
            // '?' give A to F.
            IEnumerable<string> bytes = from x in value
                                        let i = x - 48
                                        select i.ToString("X");
            
            // Only 8 or 12 characters are accepted; any other length returns {0, 0} without
            // logging.
            if (bytes.Count() != 8 && bytes.Count() != 12)
                return new List<double>() { 0.0, 0.0 };

            // The first half is the slope and the second half the intercept. For example,
            // "00640000" gives "0064", which is 100 or a slope of 1.00, and "0000", which is an
            // intercept of 0. "????" reads as Int16 -1, which is -0.01.
            var firstFour = string.Concat(bytes.Take(bytes.Count() / 2));
            var lastFour = string.Concat((bytes.Skip(bytes.Count() / 2)).Take(bytes.Count() / 2));
            Int16 slope = Convert.ToInt16(firstFour, 16);
            Int16 intcp = Convert.ToInt16(lastFour, 16);
            _logger.Info("Linear Conversion: " + value + " => " + (slope / 100.0).ToString() + ", " + (intcp / 100.0).ToString());
            return new List<double>() { slope / 100.0, intcp / 100.0 };
        }

        /// <summary>
        /// Parses with en-US rules, so "1.5" reads as 1.5 on any machine; the data type and
        /// decimals arguments are ignored.
        /// </summary>
        public double ConvertNumberValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null, int? decimals = null)
        {
            return Convert.ToDouble(value, new CultureInfo("en-US"));
        }

        public string ConvertRangeStringValue(string value)
        {
            return value;
        }

        public double ConvertRangeValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            return Convert.ToDouble(value, new CultureInfo("en-US"));
        }

        public string ConvertTextValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            return value;
        }

        public string ReverseConvertBitEncodingValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            // This set only supports reversing linear values; every other reverse method throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns an empty string unless value is exactly a List&lt;double&gt; with at least two
        /// items; any items after the first two are ignored.
        /// </summary>
        public string ReverseConvertLinearValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            if (value == null || value.GetType() != typeof(List<double>) || ((List<double>)value).Count < 2)
                return "";

            // Multiplies by 100, rounds half-to-even, and writes four hex digits. A slope of 1.00
            // gives 100, "0064", and -0.01 gives -1, "FFFF".
            string slope = ((Int16)Math.Round(((List<double>)value)[0] * 100)).ToString("X4");
            string intcp = ((Int16)Math.Round(((List<double>)value)[1] * 100)).ToString("X4");

            // Each hex digit plus '0' becomes one character, the inverse of the mapping in
            // ConvertLinearValue: "0064FFFF" becomes "0064????", eight characters long.
            string strVal = new string((slope + intcp).Select(x => Convert.ToInt16(x.ToString(), 16)).Select(x => x + 48).Select(x => (char)x).ToArray());
            _logger.Info("Reverse Linear Conversion: " + ((List<double>)value)[0].ToString() + ", " + ((List<double>)value)[1].ToString()+ " => " + strVal);
            return strVal;
        }

        public string ReverseConvertNumberValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            throw new NotSupportedException();
        }

        public string ReverseConvertRangeStringValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            throw new NotSupportedException();
        }

        public string ReverseConvertRangeValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            throw new NotSupportedException();
        }

        public string ReverseConvertTextValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null, int byteLength = 0)
        {
            throw new NotSupportedException();
        }

        public string ReverseConvertWriteOnlyValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            throw new NotSupportedException();
        }
    }
}
