using System;
using System.IO;
using System.Text;
using System.Threading;
using JALVARIO;
using Xunit;

namespace GalraVia.Tests.IOLink
{
    /// <summary>
    /// The 005 wrapper against the USB master stand-in (stubs/iolink-master), which the build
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
        public void MasterIsFoundAndDeviceIdentifiedByDirectParameterPage()
        {
            Assert.Equal("USB20020F", _master.ProductCode);
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.Mode.IOL_GetMode(false));

            Assert.Equal(clsTMGIOLUSBIF20.eMode.IOLINK, _port.Mode.ActualMode);
            Assert.Equal(clsTMGIOLUSBIF20.eDeviceState.OPERATE, _port.Mode.DeviceState.DeviceState);
            Assert.Equal(0x0123, _port.Mode.DirectParameterPage1.VendorId());
            Assert.Equal(0x4567, _port.Mode.DirectParameterPage1.DeviceId());
            Assert.Equal(64, _port.Mode.DirectParameterPage1.PDInLength());
        }

        [Fact]
        public void IsduWriteIsReadBackAndRefusedIndexesAnswerWithIsduError()
        {
            byte[] value = { 0x01, 0xF4 };
            int error = 0;
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.IOL_WriteReq(65, 0, ref value, ref error));
            Assert.Equal(0, error);

            byte[] read = null;
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.IOL_ReadReq(65, 0, ref read, ref error));
            Assert.Equal(new byte[] { 0x01, 0xF4 }, read);

            byte[] untouched = null;
            _port.IOL_ReadReq(999, 0, ref untouched, ref error);
            Assert.Equal(0x8011, error);
            Assert.Null(untouched);

            byte[] name = Encoding.ASCII.GetBytes("X");
            _port.IOL_WriteReq(18, 0, ref name, ref error);
            Assert.Equal(0x8023, error);
        }

        [Fact]
        public void ProcessDataControlWordDrivesStatusWordAndActualValue()
        {
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.IOL_SetCommand(clsTMGIOLUSBIF20.eCommand.PD_OUT_VALID));
            // Control word bit 2 (M, active), setpoint 0x0400.
            _port.Outputs.Data[0] = 0x04;
            _port.Outputs.Data[2] = 0x04;
            _port.Outputs.Data[3] = 0x00;

            for (int i = 0; i < 12; i++)
            {
                Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _port.IOL_TransferProcessData());
            }

            byte[] inputs = _port.Inputs.Data;
            Assert.Equal(8, _port.Inputs.Length);
            Assert.True(_port.DeviceState.PDValid);
            Assert.True((inputs[0] & 0x04) != 0);
            Assert.Equal(0x0400, (inputs[2] << 8) | inputs[3]);
        }

        [Fact]
        public void FirmwareUpdateRunsThroughItsStatesAndActivatesTheNewRevision()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".iolfw");
            File.WriteAllText(file, "<IOLinkFWData xmlns=\"http://www.io-link.com/iolfw/2016\"><MetaInfo fwRevision=\"1.3.0\" vendorId=\"0x0123\" /></IOLinkFWData>");
            try
            {
                var update = _port.FirmwareUpdate;
                var info = new clsTMGIOLUSBIF20.clsFwUpdateInfo();
                var status = new clsTMGIOLUSBIF20.clsFwUpdateStatus();

                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_OK, update.StartByMetafile(file, ref info, ref status));
                Assert.True(info.fwPasswordRequired);
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_PASSWORD, status.nextState);

                // A wrong password ends in the error state; a new start and the right one go on.
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_BLOB_ERROR, update.IOL_FwUpdateContinue("wrong", ref status));
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_ERROR, status.nextState);
                update.StartByMetafile(file, ref info, ref status);

                int steps = 0;
                string password = "firmware";
                while (status.nextState != clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE && steps++ < 20)
                {
                    Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_OK, update.IOL_FwUpdateContinue(password, ref status));
                }
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_CHECKNEWFIRMWARE, status.executedState);
                Assert.Equal(100, status.BlobStatus.PercentComplete);

                byte[] revision = null;
                int error = 0;
                _port.IOL_ReadReq(23, 0, ref revision, ref error);
                Assert.Equal("1.3.0", Encoding.ASCII.GetString(revision));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DataLoggingBufferIsSplitIntoPortEntries()
        {
            // An active control word makes the first input byte (status word) 0x1C.
            _port.IOL_SetCommand(clsTMGIOLUSBIF20.eCommand.PD_OUT_VALID);
            _port.Outputs.Data[0] = 0x04;
            _port.IOL_WriteOutputs();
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
