/*
 * Decodes a raw IO-Link data block into named status bits and scaled 16-bit values. Byte 0 holds
 * the CW bits, bytes 4 and 5 the SW bits, and the pairs at 2, 6, 8 and 10 the four analog values.
 * Bit properties index the array directly, so a block shorter than six bytes throws on them, while
 * the analog values fall back to 0.
 */
using System;
using System.Linq;

namespace GalraVia.Hardware.Models
{
    public class IOLinkOscilloscopeDataModel
    {
        public IOLinkOscilloscopeDataModel(byte[] dataBlock)
        {
            DataBlock = dataBlock;
        }

        public byte[] DataBlock { get; set; }

        public bool CWResetFault { get { return IsBitSet(DataBlock[0], 3); } }


        public bool CWActive { get { return IsBitSet(DataBlock[0], 2); } }

        public bool CWHold { get { return IsBitSet(DataBlock[0], 1); } }

        public bool CWDisable { get { return IsBitSet(DataBlock[0], 0); } }

        public bool SWDisable { get { return IsBitSet(DataBlock[4], 0); } }

        public bool SWHold { get { return IsBitSet(DataBlock[4], 1); } }

        public bool SWHActive { get { return IsBitSet(DataBlock[4], 2); } }

        public bool SWHReady { get { return IsBitSet(DataBlock[4], 3); } }

        public bool SWControl { get { return IsBitSet(DataBlock[4], 4); } }

        public bool SWRamping { get { return IsBitSet(DataBlock[5], 0); } }


        public bool SWHWEnable { get { return IsBitSet(DataBlock[5], 5); } }

        public bool SWUBHBridge { get { return IsBitSet(DataBlock[5], 6); } }


        public bool SWPosOK { get { return IsBitSet(DataBlock[5], 7); } }


        private bool IsBitSet(byte b, int pos)
        {
            // Bit 0 is the least significant; for example 0x0C has bits 2 and 3 set, so CWActive
            // and CWResetFault are both true.
            return (b & (1 << pos)) != 0;
        }


        public double TargetValue { get { return GetNormalizedValueByBytes(2, 2); } }

        public double ActualValue { get { return GetNormalizedValueByBytes(6, 2); } }



        public double Ch1 { get { return GetNormalizedValueByBytes(8, 2); } }
        public double Ch2 { get { return GetNormalizedValueByBytes(10, 2); } }

        private double GetNormalizedValueByBytes(int startIndex, int length)
        {
            // Returns 0 instead of throwing when the pair runs past the end, for example Ch2 on a
            // ten-byte block.
            if (startIndex + length > DataBlock.Length)
                return 0;

            // Bytes are reversed before BitConverter.ToInt16, so on a little-endian host the first
            // byte is the high one; the result is then scaled by 0.00610352. Example: 0x01 0x00
            // reads as 256, about 1.5625 after scaling, and 0xFF 0xFF reads as -1.
            return Convert.ToDouble(BitConverter.ToInt16(DataBlock.Skip(startIndex).Take(length).Reverse().ToArray(), 0)) * 0.00610352;
        }

    }

}
