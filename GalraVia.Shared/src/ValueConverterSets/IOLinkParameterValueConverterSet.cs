/*
 * Converts device parameter values between hex text and numbers or strings, in both directions.
 * Forward methods turn the text into bytes with _if20.Utils.GetBytesFromTextHex and read them with
 * BitConverter, choosing the reader by IOLinkDataTypeEnum and byte count. Reverse methods build
 * bytes from a value and format them with GetHexStringFromBytes. The number, range and write-only
 * paths reverse the byte order, so on a little-endian machine the first byte of the text is the
 * most significant. Bit-encoding and text paths keep the bytes in order. The only per-instance
 * state is the logger, the logging switch and the _if20 helper, so calls may come in any order.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using NLog;
using GalraVia.Shared.Enums;
using JALVARIO;

namespace GalraVia.Shared.ValueConverterSets
{
    /// <summary>
    /// Implements IParameterValueConverterSet for hex-encoded values; each method works on its
    /// argument alone and writes an Info log entry unless logging was turned off at construction.
    /// </summary>
    public class IOLinkParameterValueConverterSet : IParameterValueConverterSet
    {
        /// <summary>
        /// Set by both constructors to the logger for this class.
        /// </summary>
        private Logger _logger;
        /// <summary>
        /// Stays false unless the one-argument constructor passes true; when true, the conversion
        /// methods skip all of their Log calls.
        /// </summary>
        private bool _disableLogging =false;
        /// <summary>
        /// Created once per instance; only its Utils member is used, for converting between hex
        /// text and byte arrays.
        /// </summary>
        private readonly clsTMGIOLUSBIF20 _if20 =
            new clsTMGIOLUSBIF20();

        public IOLinkParameterValueConverterSet()
        {
            _logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Same as the default constructor, but lets the caller silence every conversion log entry.
        /// </summary>
        public IOLinkParameterValueConverterSet(bool disableLogging)
        {
            this._logger = LogManager.GetCurrentClassLogger();
            this._disableLogging = disableLogging;
        }

        /// <summary>
        /// Reads the bytes in the order the text gives them, without reversing. On a little-endian
        /// machine, {0x2C, 0x01} becomes Int16 300 and {0xFF, 0xFF} becomes -1. A single byte is
        /// read as unsigned, 0 to 255.
        /// </summary>
        public long ConvertBitEncodingValue(string value)
        {
            long result = 0;
            byte[] bytes = this._if20.Utils.GetBytesFromTextHex(value);

            // Empty text, or text that yields no bytes, converts to 0 and is not logged.
            if (bytes.Length == 0)
            {
                return 0;
            }
            
            // Only lengths of 1, 2, 4 and 8 bytes map to a reader; a length such as 3 or 6 falls
            // through to the exception.
            if (bytes.Length == 1)
            {
                result = bytes[0];
            }
            else if (bytes.Length == 2)
            {
                result = BitConverter.ToInt16(bytes, 0);
            }
            else if (bytes.Length == 4)
            {
                result = BitConverter.ToInt32(bytes, 0);
            }
            else if (bytes.Length == 8)
            {
                result = BitConverter.ToInt64(bytes, 0);
            }
            else
            {
                throw new Exception("Value Could not be converted to a Number");
            }

            if (!this._disableLogging)
            {
                Log(LogLevel.Info,"BitEncoding Conversion: " + value + " => " + result.ToString());
            }

            return result;
        }

        /// <summary>
        /// A null data type returns 0 before the text is parsed. Otherwise the type and the byte
        /// count must agree for a typed reader to run; when they do not, the byte count alone picks
        /// a default reader further down.
        /// </summary>
        public double ConvertNumberValue(string value, IOLinkDataTypeEnum? ioLinkDataType = null, int? decimals = null)
        {
            if (ioLinkDataType == null)
            {
                return 0;
            }

            double result;
            // Reversing lets BitConverter, which on little-endian machines reads the low byte
            // first, read the text most-significant byte first. Text bytes {0x01, 0x2C} become
            // {0x2C, 0x01}, which Int16 reads as 300.
            byte[] bytes = this._if20.Utils.GetBytesFromTextHex(value).Reverse().ToArray();

            if (bytes.Length == 0)
            {
                return 0;
            }

            if (ioLinkDataType == IOLinkDataTypeEnum.Raw && bytes.Length == 1)
            {
                result = Convert.ToDouble(bytes[0]);
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.Boolean && bytes.Length == 1)
            {
                byte boolBytes = bytes[0];
                // Any nonzero byte above 1 clamps to 1, so the 0xFF that the reverse methods write
                // for true reads back as 1; 0 and 1 pass through.
                result = Convert.ToDouble(boolBytes) > 1 ? 1d : Convert.ToDouble(boolBytes);
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.Int16 && bytes.Length == 2)
            {
                result = Convert.ToDouble(BitConverter.ToInt16(bytes, 0));
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.UInt16 && bytes.Length == 2)
            {
                result = Convert.ToDouble(BitConverter.ToUInt16(bytes, 0));
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.Int32 && bytes.Length == 4)
            {
                result = Convert.ToDouble(BitConverter.ToInt32(bytes, 0));
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.UInt32 && bytes.Length == 4)
            {
                result = Convert.ToDouble(BitConverter.ToUInt32(bytes, 0));
            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.Float32 && bytes.Length == 4)
            {
                result = Convert.ToDouble(BitConverter.ToSingle(bytes, 0));

            }
            else if (ioLinkDataType == IOLinkDataTypeEnum.Double64 && bytes.Length == 8)
            {
                result = BitConverter.ToDouble(bytes, 0);
            }
            else if (bytes.Length == 1)
            {
                result = Convert.ToDouble(bytes[0]);
            }
            else if (bytes.Length == 2)
            {
                result = Convert.ToDouble(BitConverter.ToInt16(bytes, 0));
            }
            else if (bytes.Length == 4)
            {
                result = Convert.ToDouble(BitConverter.ToInt32(bytes, 0));
            }
            else if (bytes.Length == 8)
            {
                result = BitConverter.ToDouble(bytes, 0);
            }
            else
            {
                // Lengths other than 1, 2, 4 or 8 throw, whatever the data type.
                throw new Exception("Value Could not be converted to a Number");
            }

            if (!this._disableLogging)
            {
                Log(LogLevel.Info,"Number Conversion: " + value + " => " + result.ToString());
            }

            // Math.Round uses round-half-to-even by default, so 2.5 with 0 decimals gives 2.
            // Rounding happens after the conversion log entry, which therefore shows the unrounded
            // value.
            if (decimals != null)
            {
                if (!this._disableLogging)
                {
                    Log(LogLevel.Info,"Number Conversion Rounding: " + result.ToString() + " => " +
                               Math.Round(result, (int) decimals).ToString());
                }

                result = Math.Round(result, (int) decimals);
            }

            return result;
        }

        /// <summary>
        /// Range strings pass through unchanged in this direction.
        /// </summary>
        public string ConvertRangeStringValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Unlike ConvertNumberValue, a null type is not rejected. The byte count picks the width,
        /// and the type only refines it: Boolean clamps to 1, UInt16 and UInt32 read unsigned, and
        /// Float32 reads a float. With a null type, 1 byte is unsigned, 2 bytes Int16, 4 bytes
        /// Int32 and 8 bytes double.
        /// </summary>
        public double ConvertRangeValue(string value, IOLinkDataTypeEnum? ioLinkDataType = null)
        {
            double result = 0;
            byte[] bytes = this._if20.Utils.GetBytesFromTextHex(value).Reverse().ToArray();

            if (bytes.Length == 0)
            {
                return 0;
            }

            if (bytes.Length == 1)
            {
                byte boolBytes = bytes[0];
                // Only Boolean clamps a single byte above 1 down to 1; any other type keeps the
                // raw byte, 0 to 255.
                result = ioLinkDataType != IOLinkDataTypeEnum.Boolean ? Convert.ToDouble(boolBytes) : Convert.ToDouble(boolBytes) > 1 ? 1d : Convert.ToDouble(boolBytes);
            }
            else if (bytes.Length == 2)
            {
                result = ioLinkDataType == IOLinkDataTypeEnum.UInt16 ? Convert.ToDouble(BitConverter.ToUInt16(bytes, 0)) : Convert.ToDouble(BitConverter.ToInt16(bytes, 0));
            }
            else if (bytes.Length == 4)
            {
                // Any 4-byte type other than Float32 or UInt32, including null, reads as signed
                // Int32.
                result = ioLinkDataType == IOLinkDataTypeEnum.Float32 ? Convert.ToDouble(BitConverter.ToSingle(bytes, 0)) : ioLinkDataType == IOLinkDataTypeEnum.UInt32 ? Convert.ToDouble(BitConverter.ToUInt32(bytes, 0)) : Convert.ToDouble(BitConverter.ToInt32(bytes, 0));
            }
            else if (bytes.Length == 8)
            {
                result = BitConverter.ToDouble(bytes, 0);
            }
            else
            {
                throw new Exception("Value Could not be converted to a Number");
            }

            if (!this._disableLogging)
            {
                Log(LogLevel.Info,"Number Conversion: " + value + " => " + result.ToString());
            }

            return result;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 in text order, with no reversal and no log entry; the data
        /// type argument is ignored.
        /// </summary>
        public string ConvertTextValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            byte[] bytes = this._if20.Utils.GetBytesFromTextHex(value);
            return UTF8Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Writes bytes in BitConverter order with no reversal, which matches
        /// ConvertBitEncodingValue reading without reversal. A null type throws
        /// InvalidOperationException at .Value. Types with no branch, such as Float32, leave the
        /// empty array.
        /// </summary>
        public string ReverseConvertBitEncodingValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            byte[] result = new byte[0];

            if (IOLinkDataType.Value == IOLinkDataTypeEnum.Raw)
            {
                // Unboxing needs value to be a boxed byte exactly; a boxed int here throws
                // InvalidCastException.
                result = new byte[] { (byte) value};
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Boolean)
            {
                // Boolean needs a boxed int. Any positive value writes 0xFF, and zero or below
                // writes a single 0x00.
                if ((int)value > 0)
                {
                    result = new byte[] { (byte)255 };
                }
                else
                {
                    result = new byte[1];
                }
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt16)
            {
                // Integer types parse value.ToString(), so strings and any boxed number with
                // matching text work. On a little-endian machine, UInt16 300 gives {0x2C, 0x01}.
                result = BitConverter.GetBytes(UInt16.Parse(value.ToString()));
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int16)
            {
                result = BitConverter.GetBytes(Int16.Parse(value.ToString()));
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int32)
            {
                result = BitConverter.GetBytes(Int32.Parse(value.ToString()));
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt32)
            {
                result = BitConverter.GetBytes(UInt32.Parse(value.ToString()));
            }

            // The hex string is produced twice, once for the log and once for the return value.
            if (!this._disableLogging)
            {
                Log(LogLevel.Info, $"Reverse BitEncoding Conversion: {value?.ToString()} => {this._if20.Utils.GetHexStringFromBytes(ref result)}");
            }

            return this._if20.Utils.GetHexStringFromBytes(ref result);
        }

        /// <summary>
        /// Normalises value through ConvertNumber, which throws for unsupported runtime types or
        /// for data types without a branch there. The value is then packed in that type's width and
        /// reversed, the inverse of ConvertNumberValue.
        /// </summary>
        public string ReverseConvertNumberValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            byte[] result = new byte[0];

            // Casting the nullable type throws InvalidOperationException when it is null, before
            // any conversion happens.
            object number = ConvertNumber(value, (IOLinkDataTypeEnum)IOLinkDataType);

            if (IOLinkDataType == IOLinkDataTypeEnum.Raw)
            {
                // Each unbox below matches the boxed type ConvertNumber returns for the same data
                // type: Byte for Raw and Boolean, Single for Float32, Double for Double64, and the
                // matching integer type otherwise.
                result = new byte[] { (byte)number };
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Boolean)
            {
                // Booleans become 0xFF for any nonzero byte and 0x00 for zero; the forward methods
                // read 0xFF back as 1.
                if ((byte)number > 0)
                {
                    result = new byte[] { (byte)255 };
                }
                else
                {
                    result = new byte[1];
                }
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt16)
            {
                result = BitConverter.GetBytes((UInt16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int16)
            {
                result = BitConverter.GetBytes((Int16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt32)
            {
                result = BitConverter.GetBytes((UInt32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int32)
            {
                result = BitConverter.GetBytes((Int32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Float32)
            {
                result = BitConverter.GetBytes((Single)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Double64)
            {
                result = BitConverter.GetBytes((Double)number);
            }

            // Reversal gives most-significant-first order on little-endian machines. Int16 300
            // packs as {0x2C, 0x01} and is sent as {0x01, 0x2C}. Float32 1.0 packs as {0x00, 0x00,
            // 0x80, 0x3F} and is sent as {0x3F, 0x80, 0x00, 0x00}.
            result = result.Reverse().ToArray();

            if (!this._disableLogging)
            {
                Log(LogLevel.Info, "Reverse Number Conversion: " + value?.ToString() + " => " + this._if20.Utils.GetHexStringFromBytes(ref result));
            }

            return this._if20.Utils.GetHexStringFromBytes(ref result);
        }

        /// <summary>
        /// Returns the value's text unchanged, or null for a null value; no bytes or hex are
        /// involved.
        /// </summary>
        public string ReverseConvertRangeStringValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            return value?.ToString();
        }

        /// <summary>
        /// Every value is first parsed as a double from its current-culture text. It is then cast
        /// to the target width, so fractions are dropped toward zero, and reversed like a number. A
        /// null type throws at .Value.
        /// </summary>
        public string ReverseConvertRangeValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            byte[] result = new byte[0];

            double number = Double.Parse(value.ToString());

            if (IOLinkDataType.Value == IOLinkDataTypeEnum.Raw)
            {
                // Casting double to byte drops the fraction: 3.7 becomes 3.
                result = new byte[] { (byte)number };
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Boolean)
            {
                // The integer cast happens before the comparison, so 0.5 becomes 0 and writes
                // 0x00, while 1.2 writes 0xFF.
                if ((int)number > 0)
                {
                    result = new byte[] { (byte)255 };
                }
                else
                {
                    result = new byte[1];
                }
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt16)
            {
                result = BitConverter.GetBytes((UInt16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int16)
            {
                result = BitConverter.GetBytes((Int16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt32)
            {
                result = BitConverter.GetBytes((UInt32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int32)
            {
                result = BitConverter.GetBytes((Int32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Float32)
            {
                result = BitConverter.GetBytes((Single)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Double64)
            {
                result = BitConverter.GetBytes((Double)number);
            }

            // The same reversal as ReverseConvertNumberValue, so ConvertRangeValue can read the
            // result back.
            result = result.Reverse().ToArray();

            if (!this._disableLogging)
            {
                Log(LogLevel.Info, "Reverse Number Conversion: " + value?.ToString() + " => " + this._if20.Utils.GetHexStringFromBytes(ref result));
            }

            return this._if20.Utils.GetHexStringFromBytes(ref result);
        }

        /// <summary>
        /// Encodes value as UTF-8 without reversal. A positive byteLength fixes the size; 0 keeps
        /// the natural length. value must be a string, or the cast throws.
        /// </summary>
        public string ReverseConvertTextValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null, int byteLength = 0)
        {
            byte[] bytes = UTF8Encoding.UTF8.GetBytes((string)value);

            // Pads with zero bytes: "AB" with byteLength 4 becomes {0x41, 0x42, 0x00, 0x00}.
            if (byteLength > 0 && byteLength - bytes.Length > 0)
            {
                List<byte> temp = bytes.ToList();
                temp.AddRange(new byte[byteLength - bytes.Length]);
                bytes = temp.ToArray();
            }
            else if(byteLength > 0 && byteLength - bytes.Length < 0)
            {
                // Truncation counts bytes, not characters, so a multi-byte UTF-8 character can be
                // cut at the limit.
                bytes = bytes.Take(byteLength).ToArray();
            }

            return this._if20.Utils.GetHexStringFromBytes(ref bytes);
        }

        /// <summary>
        /// Hex-encodes the UTF-8 text of value, or of an empty string when value is null, with the
        /// byte order reversed.
        /// </summary>
        private string ReverseConvert(object value)
        {
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                // BinaryFormatter no longer exists on .NET 9 and later; the value's text is written as UTF-8.
                byte[] text = Encoding.UTF8.GetBytes(value?.ToString() ?? string.Empty);
                ms.Write(text, 0, text.Length);
                bytes = ms.ToArray();
            }

            // Reversal turns the text "12", bytes {0x31, 0x32}, into {0x32, 0x31} before hex
            // formatting.
            bytes = bytes.Reverse().ToArray();
            return this._if20.Utils.GetHexStringFromBytes(ref bytes);
        }

        /// <summary>
        /// Accepts only boxed primitive numbers or strings, and re-parses their text into the CLR
        /// type that matches the data type. Data types outside the list, such as UTF8String, throw
        /// ArgumentException, as do other runtime types.
        /// </summary>
        private object ConvertNumber(object number, IOLinkDataTypeEnum IOLinkDataType)
        {
            
            if (number.GetType() == typeof(Double) ||
                number.GetType() == typeof(Byte) ||
                number.GetType() == typeof(Single) ||
                number.GetType() == typeof(UInt16) ||
                number.GetType() == typeof(Int16) ||
                number.GetType() == typeof(UInt32) ||
                number.GetType() == typeof(Int32) ||
                number.GetType() == typeof(UInt32) ||
                number.GetType() == typeof(Int64) ||
                number.GetType() == typeof(UInt64) || 
                number.GetType() == typeof(String)
                )
            {
                // Byte.Parse rejects text outside 0 to 255 or with a fraction, so 256 or 1.5
                // throws.
                if (IOLinkDataType == IOLinkDataTypeEnum.Raw || IOLinkDataType == IOLinkDataTypeEnum.Boolean)
                {
                    return Byte.Parse(number.ToString());
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.Double64)
                {
                    // Floating types format and parse with the invariant culture. A double 1.5
                    // therefore always goes through "1.5", whatever the current culture's decimal
                    // separator.
                    return Double.Parse(Convert.ToString(number, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.Float32)
                {
                    return Single.Parse(Convert.ToString(number, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.Int16)
                {
                    // Integer types parse the current-culture ToString text. A double 3.7 becomes
                    // "3.7", and Int16.Parse throws FormatException instead of rounding.
                    return Int16.Parse(number.ToString());
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.UInt16)
                {
                    return UInt16.Parse(number.ToString());
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.Int32)
                {
                    return Int32.Parse(number.ToString());
                }
                else if (IOLinkDataType == IOLinkDataTypeEnum.UInt32)
                {
                    return UInt32.Parse(number.ToString());
                }
                else throw new ArgumentException("Provided Datatype is not of type number");
            }
            else throw new ArgumentException("Provided Value is not a number");
        }

        /// <summary>
        /// Writes one sanitized entry. It does not check _disableLogging itself, so every caller
        /// guards the call.
        /// </summary>
        private void Log(LogLevel logLevel, string input)
        {
            // The pattern \r matches a carriage return. In the replacement, a backslash is not
            // special, so each CR becomes the two characters \ and r and each LF becomes \ and n.
            // This keeps every log entry on one line.
            string output = Regex.Replace(Regex.Replace(input, @"\r", @"\r"), @"\n", @"\n");
            _logger.Log(logLevel, output);
        }

        /// <summary>
        /// Returns a boxed double for numeric types whose length matches, and a string for
        /// UTF8String. Any other combination returns the input text unchanged. Nothing is logged.
        /// </summary>
        public object ConvertWriteOnlyValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            if (IOLinkDataType == null)
            {
                // A null type or empty bytes return a boxed Int32 0, not a double, so callers that
                // unbox must allow for it.
                return 0;
            }

            byte[] bytes = this._if20.Utils.GetBytesFromTextHex(value).Reverse().ToArray();

            if (bytes.Length == 0)
            {
                return 0;
            }

            // Raw and Boolean both return the byte unchanged; unlike ConvertNumberValue, Boolean
            // is not clamped to 1.
            if ((IOLinkDataType == IOLinkDataTypeEnum.Raw || IOLinkDataType == IOLinkDataTypeEnum.Boolean) && bytes.Length == 1)
            {
                return Convert.ToDouble(bytes[0]);
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.Int16 && bytes.Length == 2)
            {
                return Convert.ToDouble(BitConverter.ToInt16(bytes, 0));
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.UInt16 && bytes.Length == 2)
            {
                return Convert.ToDouble(BitConverter.ToUInt16(bytes, 0));
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.Int32 && bytes.Length == 4)
            {
                return Convert.ToDouble(BitConverter.ToInt32(bytes, 0));
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.UInt32 && bytes.Length == 4)
            {
                return Convert.ToDouble(BitConverter.ToUInt32(bytes, 0));
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.Float32 && bytes.Length == 4)
            {
                return Convert.ToDouble(BitConverter.ToSingle(bytes, 0));
            }

            if (IOLinkDataType == IOLinkDataTypeEnum.Double64 && bytes.Length == 8)
            {
                return BitConverter.ToDouble(bytes, 0);
            }

            // Text is decoded from the unreversed bytes, the same as ConvertTextValue.
            if (IOLinkDataType == IOLinkDataTypeEnum.UTF8String)
            {
                byte[] textBytes = this._if20.Utils.GetBytesFromTextHex(value);
                return UTF8Encoding.UTF8.GetString(textBytes);
            }

            // Mismatched type and length, for example Int16 with 4 bytes, fall back to returning
            // the original hex text.
            return value.ToString();
        }

        /// <summary>
        /// UTF8String values must be strings and are hex-encoded in order. Every other value is
        /// parsed as a double, cast to the type's width, and reversed.
        /// </summary>
        public string ReverseConvertWriteOnlyValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            byte[] result = new byte[0];

            if (IOLinkDataType == IOLinkDataTypeEnum.UTF8String)
            {
                byte[] textBytes = UTF8Encoding.UTF8.GetBytes((string)value);

                if (!this._disableLogging)
                {
                    Log(LogLevel.Info, "Reverse Conversion: " + value?.ToString() + " => " + this._if20.Utils.GetHexStringFromBytes(ref textBytes));
                }

                return this._if20.Utils.GetHexStringFromBytes(ref textBytes);
            }

            // Parsing uses the current culture's ToString and Parse, so a number round-trips as
            // long as the culture does not change.
            double number = Double.Parse(value.ToString());

            // Here Boolean writes the byte value itself, so 1 gives 0x01 rather than the 0xFF the
            // other reverse methods write. A null type throws at .Value.
            if (IOLinkDataType.Value == IOLinkDataTypeEnum.Raw || IOLinkDataType == IOLinkDataTypeEnum.Boolean)
            {
                result = new byte[] { (byte)number };
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt16)
            {
                result = BitConverter.GetBytes((UInt16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int16)
            {
                result = BitConverter.GetBytes((Int16)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.UInt32)
            {
                result = BitConverter.GetBytes((UInt32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Int32)
            {
                result = BitConverter.GetBytes((Int32)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Float32)
            {
                result = BitConverter.GetBytes((Single)number);
            }
            else if (IOLinkDataType == IOLinkDataTypeEnum.Double64)
            {
                result = BitConverter.GetBytes((Double)number);
            }

            // The same reversal as the other numeric reverse methods, matching the reversed read
            // in ConvertWriteOnlyValue.
            result = result.Reverse().ToArray();

            if (!this._disableLogging)
            {
                Log(LogLevel.Info, "Reverse Conversion: " + value?.ToString() + " => " + this._if20.Utils.GetHexStringFromBytes(ref result));
            }

            return this._if20.Utils.GetHexStringFromBytes(ref result);
        }

        /// <summary>
        /// Linear values are not decoded by this set; every input yields the pair {0, 0}.
        /// </summary>
        public List<double> ConvertLinearValue(string value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            return new List<double>() { 0.0, 0.0 };
        }

        /// <summary>
        /// Always returns an empty string, whatever the input.
        /// </summary>
        public string ReverseConvertLinearValue(object value, IOLinkDataTypeEnum? IOLinkDataType = null)
        {
            return "";
        }
    }
}
