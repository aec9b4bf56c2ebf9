/*
 * Checks hex text to bytes and back: "0A FF 1FF 00" gives 10, 255, 0, 0, since 1FF does not fit a
 * byte, and prints back as "0A FF 00 00".
 */
using JALVARIO;
using Xunit;

namespace GalraVia.Tests.Foundation
{
    public class IOLinkUtilsTests
    {
        private readonly clsTMGIOLUSBIF20.ClsUtils _utils = new clsTMGIOLUSBIF20().Utils;

        [Fact]
        public void HexTextRoundTripsAndOutOfRangeTokensBecomeZero()
        {
            byte[] bytes = _utils.GetBytesFromTextHex("0A FF 1FF 00");
            Assert.Equal(new byte[] { 10, 255, 0, 0 }, bytes);
            Assert.Equal("0A FF 00 00", _utils.GetHexStringFromBytes(ref bytes));
        }
    }
}
