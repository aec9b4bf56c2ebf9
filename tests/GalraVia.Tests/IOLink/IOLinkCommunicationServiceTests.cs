using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using Xunit;

namespace GalraVia.Tests.IOLink
{
    /// <summary>
    /// Rules of IOLinkCommunicationService (GalraVia.Hardware) that the facade jobs rest on, against the USB
    /// master stand-in with the catalogue's IO-Link type 17767 / 291 and its commands.
    /// </summary>
    [Collection("IOLinkMaster")]
    public class IOLinkCommunicationServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test starts with its own
        /// service.
        /// </summary>
        private readonly IOLinkCommunicationService _service = new IOLinkCommunicationService();
        /// <summary>
        /// The latest read result; it stays null until the service reports parameter values.
        /// </summary>
        private ParameterValuesEventArgs _values;

        public IOLinkCommunicationServiceTests()
        {
            // Subscribed before any Connect, so values raised from Start onward are captured.
            _service.ParameterValuesReceived += (s, e) => _values = e;
        }

        public void Dispose()
        {
            _service.Disconnect();
        }

        /// <summary>
        /// knownDeviceId lets a test make the type lookup fail. The lookup answers only when the
        /// code equals it and the version is "291", so Connect("17768") gets null for the device's
        /// 17767.
        /// </summary>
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

        /// <summary>
        /// Wraps the statements, in order, into a CommandModel, the form the command lookup
        /// returns.
        /// </summary>
        private static ICommand Command(params IStatement[] statements)
        {
            return new CommandModel { Statements = statements.ToList() };
        }

        /// <summary>A command statement with a value, as the catalogue's commands hold them.</summary>
        private class WriteStatement : IStatement
        {
            public string ParameterName { get; set; }
            public string Value { get; set; }
            /// <summary>
            /// Joins name and value as "name=value"; the factory settings statement becomes
            /// "2=130".
            /// </summary>
            public string Command => ParameterName + "=" + Value;
            public bool HasValue => true;
            public bool HasExpectedResult => false;
            public string ExpectedResult => null;
            public bool HasSleepInterval => false;
            public int SleepInterval => 0;
            public bool HasAnyResponse => false;
        }

        [Fact]
        public void UnknownDeviceTypeIsReported()
        {
            ElectronicTypeEventArgs missing = null;
            _service.ElectronicTypeDoesNotExists += (s, e) => missing = e;
            Connect("17768");

            // The event carries the device's own type and vendor, 17767 and 291, not the code the
            // lookup accepted.
            Assert.Equal("17767", missing.Type);
            Assert.Equal("291", missing.Version);
            // No parameter values are reported when the type is unknown.
            Assert.Null(_values);
        }

        [Fact]
        public void RefusedWriteReportsTheIsduErrorAndFactorySettingsAreReadAgain()
        {
            Connect();
            ParameterValuesEventArgs edited = null;
            WriteErrorEventArgs writeError = null;
            _service.EditedParameterValuesReceived += (s, e) => edited = e;
            _service.WriteErrorOccured += (s, e) => writeError = e;

            // "01 F4" is 500. The written value comes back both in the edited-values event and in
            // a fresh read of 65.
            _service.SendEditedParameter(new ParameterModel { Id = 42, Value = "01 F4" }, new List<IStatement> { new StatementModel("65") });
            Assert.Equal("01 F4", edited.ParameterValues["65"]);
            Assert.Equal("01 F4", _service.SendCommand("65").Result);

            _service.SendEditedParameter(new ParameterModel { Id = 47, Value = "00 01" }, new List<IStatement> { new StatementModel("70") });
            // The refused write to 70 is recorded per parameter with its ISDU error code, and
            // WriteErrorOccured names the parameter.
            Assert.Equal(0x8023, edited.ParameterErrors["70"]);
            Assert.Equal("70", writeError.ParameterName);
            // An index the device does not answer yields "NA" instead of a value.
            Assert.Equal("NA", _service.SendCommand("999").Result);

            _service.LoadFactorySettings();
            // The re-read after the factory reset arrives asynchronously through
            // ParameterValuesReceived, hence the wait. Ramp up time 65 returns to "00 64", which
            // is 100.
            Assert.True(SpinWait.SpinUntil(() => _values.ParameterValues["65"] == "00 64", 5000));
        }

        [Fact]
        public void OscilloscopeDeliversProcessDataBlocksUntilStopped()
        {
            Connect();
            var blocks = new List<OscilloscopeValuesEventArgs>();
            // The handler appends from the service's side while the test polls Count, so both use
            // the same lock.
            _service.OscilloscopeValuesReceived += (s, e) => { lock (blocks) blocks.Add(e); };

            _service.StartOscilloscope(false);
            Assert.True(SpinWait.SpinUntil(() => blocks.Count > 2, 5000));
            _service.StopOscilloscope();

            Assert.False(_service.InOscilloscopeMode);
            lock (blocks)
            {
                // Every block reports 4 output and 8 input bytes, and its channel values come in
                // whole multiples of 12.
                Assert.All(blocks, x => Assert.True(x.PdoLength == 4 && x.PdiLength == 8 && x.ChannelValues.Length % 12 == 0));
            }
        }
    }
}
