using System;
using System.Threading;
using JALVARIO;
using Xunit;

namespace GalraVia.Tests.IOLink
{
    /// <summary>
    /// The JALVARIO wrapper against the USB master stand-in (stubs/iolink-master), which the build
    /// places next to the test assembly. The stand-in is one process-wide master, so every IO-Link
    /// test runs in one collection.
    /// </summary>
    [Collection("IOLinkMaster")]
    public class IOLinkMasterTests : IDisposable
    {
        private readonly clsTMGIOLUSBIF20.clsUSBIOLMaster _master;
        private readonly clsTMGIOLUSBIF20.clsPort _port;

        public IOLinkMasterTests()
        {
            var masters = new clsTMGIOLUSBIF20().GetUSBMaster();
            Assert.Single(masters);
            _master = masters[0];
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _master.IOL_Create());
            _port = _master.Port[0];
            _port.Configuration.ConfiguredMode = clsTMGIOLUSBIF20.eConfiguredMode.IOLINK_OPERATE;
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.Configuration.IOL_SetPortConfig());
        }

        public void Dispose()
        {
            _master.IOL_Destroy();
        }

        [Fact]
        public void DataLoggingBufferIsSplitIntoPortEntries()
        {
            // An active control word makes the first input byte (status word) 0x1C.
            _port.IOL_SetCommand(clsTMGIOLUSBIF20.eCommand.PD_OUT_VALID);
            _port.Outputs.Data[0] = 0x04;
            _port.IOL_TransferProcessData();
            uint sampleTime = 1000;
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _master.DataLogging.IOL_StartDataLoggingInBuffer(0, 0, ref sampleTime));
            Thread.Sleep(20);
            byte[] data = new byte[0];
            uint status = 0;
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _master.DataLogging.IOL_ReadLoggingBuffer(ref data, ref status));
            _master.DataLogging.IOL_StopDataLogging();

            var entries = _master.DataLogging.IOL_AnalyzeLoggingBuffer(ref data);
            Assert.NotNull(entries);
            Assert.True(entries.Length >= 10);
            Assert.All(entries, e => Assert.True(e.InputsValid && e.InData.Length == 8 && e.OutData.Length == 4));
        }
    }
}
