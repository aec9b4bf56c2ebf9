using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using GalraVia.Business.Hardware;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Models;
using Xunit;

namespace GalraVia.Tests.Serial
{
    /// <summary>
    /// The serial jobs through SerialCommunicationService against the serial valve stand-in, with
    /// the device types of the shipped catalogue. The service keeps its port list and answers in
    /// static fields, so these tests run one at a time.
    /// </summary>
    [Collection("SerialDevice")]
    public class SerialCommunicationServiceTests
    {
        private const string Type = "DFP02";
        private const string Version = "2.1";
        private readonly Catalogue _catalogue;

        /// <summary>
        /// xUnit hands the one Catalogue of the SerialDevice collection to every test class in that
        /// collection.
        /// </summary>
        public SerialCommunicationServiceTests(Catalogue catalogue)
        {
            _catalogue = catalogue;
        }

        private static SerialCommunicationService NewService()
        {
            return new SerialCommunicationService(new SettingsModel
            {
                ConfigBaudRates = new List<int> { 9600 },
                ConfigDataBits = 8,
                ConfigParity = Parity.None,
                ConfigStopBits = StopBits.One
            }, "test");
        }

        /// <summary>
        /// Returns a task that completes with the first event argument accepted by accept, or with
        /// the very first one when accept is null. The handler stays subscribed, and later events
        /// only reach TrySetResult, which ignores them once the task is done.
        /// RunContinuationsAsynchronously keeps the awaiting test code off the thread that raises
        /// the event. WaitAsync turns a missing event into a TimeoutException after 20 seconds.
        /// </summary>
        private static Task<T> Next<T>(Action<EventHandler<T>> subscribe, Func<T, bool> accept = null)
        {
            var source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            subscribe((s, e) =>
            {
                if (accept == null || accept(e))
                {
                    source.TrySetResult(e);
                }
            });

            return source.Task.WaitAsync(TimeSpan.FromSeconds(20));
        }

        /// <summary>
        /// The facade's connect: search on the ports of the settings, then Start with the found
        /// port and rate and the catalogue lookups; returns when DataLoadingCompleted is raised.
        /// </summary>
        private async Task<DataLoadingCompleteEventArgs> Connect(SerialCommunicationService service, SerialDevice device)
        {
            var searchEnded = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            var found = Next<ElectronicTypeEventArgs>(h => service.ElectronicTypeFound += h);
            // Each found type adds a status handler that marks the end of the search when a status
            // arrives with IsConnected false. Start is called only after that.
            service.ElectronicTypeFound += (s, e) => service.StatusValuesUpdated += (s2, status) =>
            {
                if (!status.IsConnected)
                {
                    searchEnded.TrySetResult(true);
                }
            };

            service.SearchDevices(_catalogue.SearchPorts(device.Port));
            // The found type supplies the port and baud rate that Start is given.
            var type = await found;
            await searchEnded.Task.WaitAsync(TimeSpan.FromSeconds(20));

            // Subscribed before Start, so a completion raised during Start is not missed.
            var completed = Next<DataLoadingCompleteEventArgs>(h => service.DataLoadingCompleted += h);
            service.Start(new SerialConnectionParameter
            {
                Port = type.Port,
                BaudRate = type.BaudRate,
                GetElectronicType = _catalogue.GetElectronicType,
                GetElectronicTypeCommands = _catalogue.GetElectronicTypeCommands
            });

            return await completed;
        }

        private static bool PortIsOpen(string port)
        {
            // Lists this process's open file descriptors under /proc, which exists on Linux, and
            // checks whether any of them links to the port path.
            return Directory.GetFiles("/proc/self/fd").Any(x => new FileInfo(x).LinkTarget == port);
        }

        [Fact]
        public async Task ConnectIdentifiesTheTypeAndLoadsProcessValuesMinMaxChecksumAndAllParameters()
        {
            using (var device = new SerialDevice(Type))
            {
                var service = NewService();
                var found = Next<ElectronicTypeEventArgs>(h => service.ElectronicTypeFound += h);
                // The filters skip early arguments: process values that are not
                // process-value-able, min/max resets, and parameter events without values.
                var processValues = Next<ProcessValuesEventArgs>(h => service.ProcessValueReceived += h, e => e.IsProcessValueAble);
                var minMax = Next<MinMaxEventArgs>(h => service.MinMaxDataReceived += h, e => !e.Reset);
                var checkSum = Next<CheckSumEventArgs>(h => service.CheckSumReceived += h);
                var parameters = Next<ParameterValuesEventArgs>(h => service.ParameterValuesReceived += h, e => e.ParameterValues != null);

                // All five event tasks were created before Connect, because the service raises
                // these events while loading.
                var completed = await Connect(service, device);
                var type = await found;

                Assert.Equal(("DFP02", "2.1", device.Port, "DFP02-A-24", "100001"), (type.Type, type.Version, type.Port, type.Designation, type.SerialNumber));
                Assert.Equal(_catalogue.GetElectronicType(Type, Version).Id, completed.ElectronicType.Id);
                var values = await processValues;
                Assert.Equal(("35", "12", "240"), (values.TemperatureCurrent, values.Days, values.VoltageCurrent));
                var limits = await minMax;
                Assert.Equal((18, 61, 40, 950), (limits.MinA, limits.MaxA, limits.MinB, limits.MaxB));
                Assert.Matches("^[0-9A-F]{4}$", (await checkSum).CheckSum);
                var read = await parameters;
                // Pairing each key with true and comparing the sequences checks that the first ten
                // parameter names arrive in this exact order.
                Assert.Equal(new[] { "N1", "P1", "P2", "E5", "P3", "P5", "D1", "D2", "E10", "X1" }.Select(x => (x, true)), read.ParameterValues.Keys.Take(10).Select(x => (x, true)));
                Assert.Equal(("500", "U", "DFP02-A-24", "100001"), (read.ParameterValues["P1"], read.ParameterValues["E5"], read.ArticleName, read.SerialNumber));

                service.Disconnect();
            }
        }

        [Fact]
        public async Task SearchOnAPortWithoutDeviceReportsNoValidAnswer()
        {
            using (var line = new SerialDevice(null))
            {
                var service = NewService();
                var found = false;
                service.ElectronicTypeFound += (s, e) => found = true;
                var noAnswer = Next<MessageEventArgs>(h => service.MessageOccoured += h, e => e.Key == "NoValidAnswerReceived");

                service.SearchDevices(new List<string> { line.Port });

                await noAnswer;
                Assert.False(found);
                service.Disconnect();
            }
        }

        [Fact]
        public async Task WrittenValueStoredToEepromIsReadBackAfterReconnectAndRefusedValueKeepsTheOld()
        {
            var eeprom = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var p1 = _catalogue.GetParameter(Type, Version, "P1");
            try
            {
                using (var device = new SerialDevice(Type, eeprom))
                {
                    var service = NewService();
                    await Connect(service, device);

                    var echo = Next<ParameterValuesEventArgs>(h => service.EditedParameterValuesReceived += h);
                    service.SendEditedParameter(new ParameterModel { Id = p1.Id, Value = "730" }, p1.Statements);
                    Assert.Equal("730", (await echo).ParameterValues["P1"]);

                    echo = Next<ParameterValuesEventArgs>(h => service.EditedParameterValuesReceived += h);
                    // The device refuses 1200, and the echo still reports 730.
                    service.SendEditedParameter(new ParameterModel { Id = p1.Id, Value = "1200" }, _catalogue.GetParameter(Type, Version, "P1").Statements);
                    Assert.Equal("730", (await echo).ParameterValues["P1"]);

                    // SaveParameter stores the values. P3 is set to 42 only after that, and the
                    // second run reads P3 as 100, not 42, so the later change is not kept.
                    service.SaveParameter();
                    Assert.Equal("42", await service.SendCommand("P3=42"));
                    service.Disconnect();
                }

                using (var device = new SerialDevice(Type, eeprom))
                {
                    var service = NewService();
                    var parameters = Next<ParameterValuesEventArgs>(h => service.ParameterValuesReceived += h, e => e.ParameterValues != null);
                    await Connect(service, device);

                    var read = (await parameters).ParameterValues;
                    Assert.Equal(("730", "100"), (read["P1"], read["P3"]));
                    service.Disconnect();
                }
            }
            finally
            {
                File.Delete(eeprom);
            }
        }

        [Fact]
        public async Task TerminalCommandReturnsTheDeviceAnswerAndUnknownGivesNA()
        {
            using (var device = new SerialDevice(Type))
            {
                var service = NewService();
                await Connect(service, device);

                // u3 is read, U4=250 writes 250 and echoes it, U4 then reads it back, and the
                // unknown Z9 is answered with NA.
                Assert.Equal("-80", await service.SendCommand("u3"));
                Assert.Equal("250", await service.SendCommand("U4=250"));
                Assert.Equal("250", await service.SendCommand("U4"));
                Assert.Equal("NA", await service.SendCommand("Z9"));
                service.Disconnect();
            }
        }

        [Fact]
        public async Task OscilloscopeStreamsFramesUntilStopAndTheLineAnswersTextAgain()
        {
            using (var device = new SerialDevice(Type))
            {
                var service = NewService();
                await Connect(service, device);
                // Sets the value that later appears as CMD1 in the streamed frame.
                await service.SendCommand("U4=300");
                var failed = false;
                service.ExceptionOccured += (s, e) => failed = true;

                // The filter checks the service's own flag, so the task completes only once the
                // service reports oscilloscope mode.
                var modeOn = Next<OsciModeChangedTypeEventArgs>(h => service.OscilloscopeModeChanged += h, e => service.InOscilloscopeMode);
                var chunks = new List<byte[]>();
                // The filter runs for every chunk, so it also collects them, and the task
                // completes on the tenth chunk. The lock keeps the list consistent between the
                // event handler and the test reading it.
                var streamed = Next<OscilloscopeValuesEventArgs>(h => service.OscilloscopeValuesReceived += h, e =>
                {
                    lock (chunks)
                    {
                        chunks.Add(e.ChannelValues);
                        return chunks.Count == 10;
                    }
                });
                service.StartOscilloscope(false);

                Assert.Equal(10, (await modeOn).OsciSpeed);
                await streamed;
                // Chunks may be null or short, so the first one of at least 20 bytes is decoded as
                // a frame.
                var frame = new OscilloscopeDataModel { DataBlock = chunks.First(x => x != null && x.Length >= 20) };
                Assert.Equal((300, 500, 120, -80, true), (frame.CMD1, frame.CMD2, frame.MonA, frame.MonB, frame.Enabled));

                service.StopOscilloscope();

                Assert.False(service.InOscilloscopeMode);
                // A text command answered after stopping shows the line has left streaming. failed
                // stays false only if no exception event was raised in the meantime.
                Assert.Equal("500", await service.SendCommand("P1"));
                Assert.False(failed);
                service.Disconnect();
            }
        }

        [Fact]
        public async Task StatusPollReportsStateAndErrorAndAcknowledgeClearsIt()
        {
            using (var device = new SerialDevice(Type, fault: "4"))
            {
                var service = NewService();
                // Subscribed before Connect, because the status poll can report the fault while
                // connecting.
                var faulty = Next<StatusValuesChangedEventArgs>(h => service.StatusValuesUpdated += h, e => e.IsConnected && e.ErrorCode == "4");
                await Connect(service, device);

                Assert.Equal("1", (await faulty).DeviceState);

                var cleared = Next<StatusValuesChangedEventArgs>(h => service.StatusValuesUpdated += h, e => e.IsConnected && e.ErrorCode == "0");
                // Acknowledging clears the error to 0, while the device state stays 1.
                service.ErrorAcknowledgment();
                Assert.Equal("1", (await cleared).DeviceState);

                var disabled = Next<StatusValuesChangedEventArgs>(h => service.StatusValuesUpdated += h, e => e.DeviceState == "0");
                // Disabling the valve brings the device state to 0.
                service.DisableValve();
                await disabled;
                service.Disconnect();
            }
        }

        [Fact]
        public async Task DisconnectClosesThePort()
        {
            using (var device = new SerialDevice(Type))
            {
                var service = NewService();
                await Connect(service, device);
                // The port is open after connecting and closed after Disconnect, checked through
                // this process's file descriptors.
                Assert.True(PortIsOpen(device.Port));

                service.Disconnect();

                Assert.False(PortIsOpen(device.Port));
            }
        }
    }
}
