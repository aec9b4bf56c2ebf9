namespace GalraVia.Shared.Tools
{
    public static class ByteTools
    {
        /// <summary>
        /// Sets (true) or clears (false) bit <paramref name="bit"/> (0 = least significant).
        /// </summary>
        public static void SetBit(ref byte value, int bit, bool set)
        {
            if (set)
            {
                value = (byte) (value | (1 << bit));
            }
            else
            {
                value = (byte) (value & ~(1 << bit));
            }
        }

        public static bool IsBitSet(byte value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }
    }
}
