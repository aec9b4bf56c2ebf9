/*
 * Holds a parameter id, its raw response bytes and an error code, with a hex text view of the
 * bytes.
 */
using JALVARIO;

namespace GalraVia.Hardware.Models
{
    public class ParameterResponseModel
    {
        public long Id { get; set; }
        public byte[] Value { get; set; }
        public string ValueString
        {
            get
            {
                // A property can't be passed by ref, so the array reference goes through a local;
                // if the call reassigns it, Value keeps its own array.
                var tmpValue = Value;
                return new clsTMGIOLUSBIF20().Utils.GetHexStringFromBytes(ref tmpValue);
            }
        }

        public int ErrorCode { get; set; }
    }
}
