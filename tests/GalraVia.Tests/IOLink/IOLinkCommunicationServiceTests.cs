using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using JALVARIO;
using Xunit;

namespace GalraVia.Tests.IOLink
{
    /// <summary>
    /// The IO-Link jobs through IOLinkCommunicationService (002) against the USB master stand-in,
    /// with the catalogue's IO-Link type 17767 / 291 and its commands.
    /// </summary>
    [Collection("IOLinkMaster")]
    public class IOLinkCommunicationServiceTests : IDisposable
    {
        private readonly IOLinkCommunicationService _service = new IOLinkCommunicationService();
        private ParameterValuesEventArgs _values;

        public IOLinkCommunicationServiceTests()
        {
            _service.ParameterValuesReceived += (s, e) => _values = e;
        }

        public void Dispose()
        {
            _service.Disconnect();
        }

        private void Connect(string knownDeviceId = "17767")
        {
            _service.Start(new IOLinkConnectionParameter
            {
                Port = 0,
                VendorId = "291",
                DeviceId = "17767",
                GetElectronicType = (code, version) => code == knownDeviceId && version == "291" ? new ElectronicTypeModel { IsActive = true, HasSaveParameter = true } : null,
                GetElectronicTypeCommands = (code, version) => new Dictionary<CommandType, ICommand>
                {
                    { CommandType.PwmParameters, Command(new StatementModel("64"), new StatementModel("65"), new StatementModel("24"), new StatementModel("70")) },
                    { CommandType.ArticleName, Command(new StatementModel("18")) },
                    { CommandType.DeviceNumber, Command(new StatementModel("21")) },
                    { CommandType.LoadFactorySettings, Command(new WriteStatement { ParameterName = "2", Value = "130" }) }
                }
            });
        }

        private static ICommand Command(params IStatement[] statements)
        {
            return new CommandModel { Statements = statements.ToList() };
        }

        /// <summary>A command statement with a value, as the catalogue's commands hold them.</summary>
        private class WriteStatement : IStatement
        {
            public string ParameterName { get; set; }
            public string Value { get; set; }
            public string Command => ParameterName + "=" + Value;
            public bool HasValue => true;
            public bool HasExpectedResult => false;
            public string ExpectedResult => null;
            public bool HasSleepInterval => false;
            public int SleepInterval => 0;
            public bool HasAnyResponse => false;
        }

        [Fact]
        public void ConnectFindsTheDeviceIdentifiesItsTypeAndReadsItsParameters()
        {
            ElectronicTypeEventArgs found = null;
            _service.ElectronicTypeFound += (s, e) => found = e;
            _service.SearchDevices(new List<string>());
            Assert.Equal(17767, found.DeviceId);
            Assert.Equal(291, found.VendorId);
            Assert.Equal(0, found.IOLinkPort);

            var completed = false;
            _service.DataLoadingCompleted += (s, e) => completed = true;
            Connect();

            Assert.True(completed);
            Assert.Equal("00 64", _values.ParameterValues["65"]);
            Assert.Equal("00 00", _values.ParameterValues["70"]);
            Assert.Equal("IOL-DFP-01", _values.ArticleName);
        }

        [Fact]
        public void UnknownDeviceTypeIsReported()
        {
            ElectronicTypeEventArgs missing = null;
            _service.ElectronicTypeDoesNotExists += (s, e) => missing = e;
            Connect("17768");

            Assert.Equal("17767", missing.Type);
            Assert.Equal("291", missing.Version);
            Assert.Null(_values);
        }

        [Fact]
        public void WrittenParameterIsReadBackAndRefusedWritesReportTheIsduError()
        {
            Connect();
            ParameterValuesEventArgs edited = null;
            WriteErrorEventArgs writeError = null;
            _service.EditedParameterValuesReceived += (s, e) => edited = e;
            _service.WriteErrorOccured += (s, e) => writeError = e;

            _service.SendEditedParameter(new ParameterModel { Id = 42, Value = "01 F4" }, new List<IStatement> { new StatementModel("65") });
            Assert.Equal("01 F4", edited.ParameterValues["65"]);
            Assert.Equal("01 F4", _service.SendCommand("65").Result);

            _service.SendEditedParameter(new ParameterModel { Id = 47, Value = "00 01" }, new List<IStatement> { new StatementModel("70") });
            Assert.Equal(0x8023, edited.ParameterErrors["70"]);
            Assert.Equal("70", writeError.ParameterName);
            Assert.Equal("NA", _service.SendCommand("999").Result);

            _service.LoadFactorySettings();
            Assert.True(SpinWait.SpinUntil(() => _values.ParameterValues["65"] == "00 64", 5000));
        }

        [Fact]
        public void SystemCommandsAndControlWordReachTheDevice()
        {
            Connect();
            Assert.Equal(clsTMGIOLUSBIF20.eError.NoError, _service.WriteCommand(0x0FA1, new byte[] { 0x06 }));
            Assert.Equal(clsTMGIOLUSBIF20.eError.RESULT_NOT_SUPPORTED, _service.WriteCommand(0x0FA1, new byte[] { 0x09 }));

            _service.DisableValve();
            Assert.Equal(0x01, _service.InputData[0] & 0x07);

            // Active (M) with a setpoint beyond the valve's range: solenoid fault until R resets it.
            _service.EnableValve();
            _service.WriteOutputData(new byte[] { 0x04, 0x00, 0x40, 0x00 });
            Assert.Equal(0x00, _service.InputData[0] & 0x0C);
            Assert.Equal("01 00", _service.SendCommand("70").Result);
            _service.WriteOutputData(new byte[] { 0x04, 0x00, 0x04, 0x00 });
            Assert.Equal(0x00, _service.InputData[0] & 0x0C);
            _service.ErrorAcknowledgment();
            Assert.Equal(0x0C, _service.InputData[0] & 0x0C);
        }

        [Fact]
        public void PasswordsAreCheckedOnTheDevice()
        {
            Connect();
            Assert.True(_service.CheckPassword(0x0FA2, Encoding.ASCII.GetBytes("valve-prod")));
            Assert.False(_service.CheckPassword(0x0FA2, Encoding.ASCII.GetBytes("valve")));
            Assert.True(_service.CheckPassword(0x2712, Encoding.ASCII.GetBytes("customer")));
            Assert.False(_service.CheckPassword(0x0FA3, Encoding.ASCII.GetBytes("customer")));
        }

        [Fact]
        public void FirmwareUpdateAsksForThePasswordAndRunsToTheEndOnRetry()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".iolfw");
            File.WriteAllText(file, "<IOLinkFWData xmlns=\"http://www.io-link.com/iolfw/2016\"><MetaInfo fwRevision=\"1.4.1\" /></IOLinkFWData>");
            var updates = new List<FWUpdateStatusUpdatedEventArgs>();
            _service.FWUpdateStatusUpdated += (s, e) => { lock (updates) updates.Add(e); };
            try
            {
                Connect();
                _service.StartFirmwareUpdate(file);
                Assert.True(SpinWait.SpinUntil(() => !_service.IsFirmwareUpdateRunning, 5000));
                Assert.True(updates.Last().RequestPassword);

                _service.FirmwarePassword = "firmware";
                _service.RetryFirmwareUpdate();
                Assert.True(SpinWait.SpinUntil(() => !_service.IsFirmwareUpdateRunning, 5000));

                var last = updates.Last();
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_OK, last.UpdateReturnValue);
                Assert.Equal(clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE, last.UpdateStatus.nextState);
                Assert.Equal(100, last.PercentComplete);
                Assert.Contains(updates, x => x.PercentComplete == 50);
                Assert.Equal(Encoding.ASCII.GetBytes("1.4.1"), _service.ReadParameter(0, "23").Value);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void OscilloscopeDeliversProcessDataBlocksUntilStopped()
        {
            Connect();
            var blocks = new List<OscilloscopeValuesEventArgs>();
            _service.OscilloscopeValuesReceived += (s, e) => { lock (blocks) blocks.Add(e); };

            _service.StartOscilloscope(false);
            Assert.True(SpinWait.SpinUntil(() => blocks.Count > 2, 5000));
            _service.StopOscilloscope();

            Assert.False(_service.InOscilloscopeMode);
            lock (blocks)
            {
                Assert.All(blocks, x => Assert.True(x.PdoLength == 4 && x.PdiLength == 8 && x.ChannelValues.Length % 12 == 0));
            }
        }

        [Fact]
        public void DisconnectReleasesTheMaster()
        {
            Connect();
            _service.Disconnect();

            Assert.False(_service.IsConnected);
            Assert.Equal("NA", _service.SendCommand("65").Result);
        }
    }
}
