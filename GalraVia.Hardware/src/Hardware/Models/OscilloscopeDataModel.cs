/*
 * Decodes a fixed-layout data block into flag bits and four signed 16-bit values. Bytes 1 and 2
 * hold the S, LED and Enabled bits, bytes 3 to 18 form four groups of four bytes for CMD1, CMD2,
 * MonA and MonB, and byte 19 holds Error. Each value ORs two bytes into a high byte and two into a
 * low byte, then reads that pair as two's complement. Every property indexes DataBlock directly,
 * so reading Error needs at least 20 bytes, and a null block throws.
 */
namespace GalraVia.Hardware.Models
{
    public class OscilloscopeDataModel
    {
        public byte[] DataBlock { get; set; }

        public bool S1 { get { return IsBitSet(DataBlock[1], 7); } }

        public bool S2 { get { return IsBitSet(DataBlock[1], 6); } }

        public bool S3 { get { return IsBitSet(DataBlock[1], 5); } }

        public bool S4 { get { return IsBitSet(DataBlock[1], 4); } }

        public bool S9 { get { return IsBitSet(DataBlock[2], 3); } }

        public bool S10 { get { return IsBitSet(DataBlock[2], 2); } }

        public bool LED { get { return IsBitSet(DataBlock[2], 1); } }
 
        public bool Enabled { get { return IsBitSet(DataBlock[2], 0); } }

        /// <summary>
        /// Bit 0 is the least significant; bit 7 is the sign bit that GetValueByBytes checks.
        /// </summary>
        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }

        public int CMD1
        {
            get
            {
                // Example: bytes 0x10 0x02 0x30 0x04 give high 0x12 and low 0x34, so CMD1 is
                // 0x1234, which is 4660.
                var b1 = AddNibbles(DataBlock[3], DataBlock[4]);
                var b2 = AddNibbles(DataBlock[5], DataBlock[6]);

                return GetValueByBytes(b1, b2);
            }
        }
        public int CMD2
        {
            get
            {
                var b1 = AddNibbles(DataBlock[7], DataBlock[8]);
                var b2 = AddNibbles(DataBlock[9], DataBlock[10]);

                return GetValueByBytes(b1, b2);
            }
        }
        public int MonA
        {
            get
            {
                var b1 = AddNibbles(DataBlock[11], DataBlock[12]);
                var b2 = AddNibbles(DataBlock[13], DataBlock[14]);

                return GetValueByBytes(b1, b2);
            }
        }
        public int MonB
        {
            get
            {
                var b1 = AddNibbles(DataBlock[15], DataBlock[16]);
                var b2 = AddNibbles(DataBlock[17], DataBlock[18]);

                return GetValueByBytes(b1, b2);
            }
        }

        /// <summary>
        /// Treats the pair as a signed 16-bit two's complement value. Example: 0xFF 0xFE inverts to
        /// 0x0001, then complements to -2.
        /// </summary>
        private int GetValueByBytes(byte byteHigh, byte byteLow)
        {
            var signed = IsBitSet(byteHigh, 7);
            if (signed)
            {
                //2er Komplement  inkl negativem value
                byteHigh = (byte)~byteHigh;
                byteLow = (byte)~byteLow;
            }

            // For a clear sign bit this is the plain high-then-low value, at most 0x7FFF (32767);
            // overall results span -32768 (from 0x80 0x00) to 32767.
            var value = (byteHigh << 8) | byteLow;
            if (signed)
                value = ~value;

            return value;
        }


        public bool Error { get { return IsBitSet(DataBlock[19], 0); } }


        private byte AddNibbles(byte A, byte B)
        {
            // A bitwise OR rather than a sum: 0x30 and 0x05 give 0x35, but 0x0F and 0x0F give
            // 0x0F, not 0x1E.
            return (byte)(A | B);
        }
    }
}
