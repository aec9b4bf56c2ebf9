/*
 * Checks the device jobs end to end against a simulated DFP02 device. Each test opens a
 * SerialDevice inside a using block, connects through the session's Connect, and then drives the
 * serial facade and the state machine. Results are checked in the open parameter file, or by
 * asking the device with SendCommand: a bare name reads a value, and "name=value" writes one and
 * returns the answer. Effects that arrive on other threads are polled with SpinWait.SpinUntil and
 * a timeout rather than asserted at once. The tests share the session's static state, so they run
 * one after another in the "Facades" collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Models.Wpf.Terminalmode;
using GalraVia.Shared.Enums;
using GalraVia.Tests.Serial;
using Xunit;

namespace GalraVia.Tests.Facades
{
    /// <summary>
    /// The device jobs through the serial facade and the state machine against the serial valve
    /// stand-in.
    /// </summary>
    [Collection("Facades")]
    public class SerialSessionTests : FacadeSession
    {
        /// <summary>
        /// Single throws if the open parameter file holds no parameter, or more than one, with that
        /// name, so a misspelled name fails the test right here.
        /// </summary>
        private ParameterModel Parameter(string name)
        {
            return StateMachine.ParameterFile.Parameters.Single(x => x.Name == name);
        }

        /// <summary>
        /// Convert.ToString turns a numeric value into text such as "100", so text and numeric
        /// parameters compare the same way; a null DataValue gives an empty string.
        /// </summary>
        private string ValueOf(string name)
        {
            return Convert.ToString(Parameter(name).DataValue);
        }

        [Fact]
        public void ConnectReadsTheDeviceIntoAParameterFileOfItsType()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);

                var file = StateMachine.ParameterFile;
                Assert.True(file.IsConnected);
                // Tuples compare element by element, so a single assertion checks device code,
                // firmware and module type, and a failure shows both tuples in full.
                Assert.Equal(("DFP02", "2.1", ModuleType.DFP02), (file.DeviceCode, file.Firmware.Version.ToString(), file.Module.ModuleType));
                Assert.Equal(("Valve 1", "100", "U"), (ValueOf("N1"), ValueOf("P3"), ValueOf("E5")));
                // Freshly read from the device, no parameter yet differs from the device's value.
                Assert.False(file.HasParametersDifferentFromValve);
                var start = StateMachine.GetScreenModel<MainScreenModel>();
                Assert.Equal(("DFP02", "2.1"), (start.ConnectedDeviceName, start.ConnectedDeviceFirmware));
                Assert.True(StateMachine.GetScreenModel<DevicePageModel>().IsConnected);
            }
        }

        /// <summary>
        /// The start page's disconnect (MainScreenViewModel.DisconnectDevice and the refresh after
        /// it); the start page is read again afterwards.
        /// </summary>
        [Fact]
        public void DisconnectFromTheStartPageLeavesItWithoutDeviceAndParameters()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var start = StateMachine.GetScreenModel<MainScreenModel>();
                // Before the disconnect the start page lists exactly P1, so the empty list checked
                // afterwards shows that the refresh removed it.
                Assert.Equal(new[] { "P1" }, start.Parameters.Select(x => x.Name));

                // The line is closed first, then the state machine flags and the parameter file
                // are reset; Refresh comes last because it rebuilds the page from the state passed
                // to it.
                Facade.Disconnect();
                StateMachine.ProgramMode = ProgramMode.Standard;
                StateMachine.IsDeviceConnected = false;
                StateMachine.ConnectedDevice_HW_ID_Key = null;
                StateMachine.ParameterFile.IsConnected = false;
                StateMachine.ParameterFile.Clear();
                start.ConnectedDeviceId = null;
                Get<IMainWindowFacade>().Refresh(start, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);

                // Read back through the state machine rather than through the local start
                // variable, to check the page model the state machine holds.
                Assert.Empty(StateMachine.GetScreenModel<MainScreenModel>().Parameters);
                Assert.Equal((false, null), (start.IsDeviceConnected, start.ConnectedDeviceName));
                // A mode switch of the window then asks for the password with the open file's
                // customer areas (MainViewModel.OnExpertModeRequester).
                Assert.Empty(StateMachine.GetCustomerAreas());
            }
        }

        [Fact]
        public void EditedValueGoesToTheDeviceIsStoredReadAgainAndResetToFactory()
        {
            // The test expects the values stored by SaveParamterToValve to show up in this file,
            // which lies in the test folder and is deleted with it.
            var eeprom = Path.Combine(Folder, "eeprom.json");
            using (var device = new SerialDevice("DFP02", eeprom))
            {
                Connect(device);
                // Editing the model only marks the value as differing from the device; nothing
                // reaches the device until SendParamterFilesToValve is called.
                Parameter("P3").Value = 250d;
                Assert.True(StateMachine.ParameterFile.HasParametersDifferentFromValve);

                Facade.SendParamterFilesToValve();

                // The device now answers 250. HasSaveToValve is true after sending and false after
                // SaveParamterToValve, which tracks a sent value that has not yet been stored.
                Assert.Equal("250", Facade.SendCommand("P3"));
                Assert.True(StateMachine.ParameterFile.HasSaveToValve);
                Facade.SaveParamterToValve();
                Assert.False(StateMachine.ParameterFile.HasSaveToValve);
                // The file may be written after the call returns, so the test polls for up to 10 s
                // until the quoted value appears.
                Assert.True(SpinWait.SpinUntil(() => File.Exists(eeprom) && File.ReadAllText(eeprom).Contains("\"250\""), 10000));

                // Changed at the terminal, then read with all parameters.
                Assert.Equal("Valve 2", Facade.SendCommand("N1=Valve 2"));

                // Even after the task completes, the model is polled, since the new value may land
                // in the parameter model later.
                Facade.ReadAllParametersAsync().Wait();
                Assert.True(SpinWait.SpinUntil(() => ValueOf("N1") == "Valve 2", 10000));

                // After the reset to factory values, P3 reads back as 100, the value seen at
                // connect, even though 250 had been stored.
                Facade.ResetVentil();
                Facade.ReadAllParametersAsync().Wait();
                Assert.True(SpinWait.SpinUntil(() => ValueOf("P3") == "100", 10000));
            }
        }

        [Fact]
        public void DeviceParametersAreSavedAsAFileThatOpensOffline()
        {
            var path = Path.Combine(Folder, "device.pxdx");
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                StateMachine.ParameterFile.Filename = new FileInfo(path);

                // The file is saved while the device is still connected; it is read back only
                // after the using block, with the device closed.
                Get<IDevicePageFacade>().SaveParameterFile(StateMachine.ParameterFile, true, StateMachine.ProgramMode, 0);
            }

            var saved = StateMachine.ReadParameterFileContents(path);
            // The saved file carries the device code, the firmware and the parameter values as
            // text.
            Assert.Equal(("DFP02", "2.1", "100", "U"), (saved.DeviceCode, saved.Firmware.Version.ToString(), saved.FileDataParameter["P3"], saved.FileDataParameter["E5"]));
        }

        [Fact]
        public void ChosenSignalTypeSendsTheDependentDefaultFirst()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var signalType = (RangeStringParameterModel)Parameter("E5");
                // Picks the range entry whose value is "I"; Single fails unless the range holds
                // exactly one such entry.
                signalType.Value = signalType.GetCompleteRange().Single(x => x.Value == "I");

                Facade.SendParamterFilesToValve();

                // P2 was never edited, yet the device and the model both report "1", so the
                // dependent value was sent together with the new signal type.
                Assert.Equal(("I", "1"), (Facade.SendCommand("E5"), Facade.SendCommand("P2")));
                Assert.Equal("1", ValueOf("P2"));
            }
        }

        [Fact]
        public void FileOpenedOnTheConnectedDeviceBringsOnlyTheChosenSectionsAsEdits()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var path = Path.Combine(Folder, "customer.pxd");
                // A plain key=value file: bez1 names the device code, and P1 and P3 carry values
                // different from the device's.
                File.WriteAllLines(path, new[] { "bez1=DFP02", "P1=700", "P3=900" });
                var candidate = StateMachine.ReadParameterFileContents(path);
                // The candidate's parameter models are filled from the database for its device
                // code and the connected device's firmware before the sections are loaded.
                StateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, StateMachine.ParameterFile.Firmware, true);

                // The settings section is offered but unselected, and only customer area 1 is
                // chosen; the assertions below show that P1 is taken from the file and P3 is not.
                StateMachine.LoadParameterFile(new List<LoadParameterFileSettings>
                {
                    new LoadParameterFileSettings(ParameterFileDataEnum.GalraViaSettings, "Settings") { IsSelected = false },
                    new LoadParameterFileSettings(ParameterFileDataEnum.CustomerArea, "Kunde", 1)
                }, candidate, false, new FileInfo(path));

                Assert.Equal(("700", "100"), (ValueOf("P1"), ValueOf("P3")));
                // A taken value counts as an edit, so it reaches the device only through the send
                // that follows.
                Assert.True(Parameter("P1").HasDifferentValues);
                Facade.SendParamterFilesToValve();
                Assert.Equal("700", Facade.SendCommand("P1"));
            }
        }

        /// <summary>
        /// The overlay offers the error reactions of a file opened on the connected device; when
        /// chosen they go into the device's file, the production error reactions left out stay out.
        /// </summary>
        [Fact]
        public void ErrorReactionsOfAFileOpenedOnTheConnectedDeviceAreTakenWhenChosen()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var path = Path.Combine(Folder, "reactions.pxd");
                File.WriteAllLines(path, new[] { "bez1=DFP02", "P3=900" });
                var candidate = StateMachine.ReadParameterFileContents(path);
                StateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, StateMachine.ParameterFile.Firmware, true);
                // The reactions are added to the candidate in memory, because the file text holds
                // none.
                candidate.FileErrorReactions.Add(new GalraVia.SharedModels.ErrorReactionData { ErrorId = 4, Reaction = 2 });
                candidate.FileProductionErrorReactions.Add(new GalraVia.SharedModels.ErrorReactionData { ErrorId = 5 });

                StateMachine.LoadParameterFile(new List<LoadParameterFileSettings>
                {
                    new LoadParameterFileSettings(ParameterFileDataEnum.Errorreactions, "Reactions"),
                    new LoadParameterFileSettings(ParameterFileDataEnum.ProductionErrorReactions, "Production") { IsSelected = false }
                }, candidate, false, new FileInfo(path));

                // Only the chosen section is taken: error 4 arrives with the reactions, while the
                // unselected production reaction for error 5 is left out.
                Assert.Equal(4, StateMachine.ParameterFile.FileErrorReactions.Single().ErrorId);
                Assert.Empty(StateMachine.ParameterFile.FileProductionErrorReactions);
            }
        }

        [Fact]
        public void DynamicParameterGoesToTheDeviceAtOnceWhileDynamicUpdateIsOn()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                // With dynamic update off, edits stay local, and the device still answers its
                // connect values 100 and 500.
                Parameter("P3").Value = 400d;
                Parameter("P1").Value = 30d;
                Assert.Equal(("100", "500"), (Facade.SendCommand("P3"), Facade.SendCommand("P1")));

                // Once dynamic update is switched on, the new P1 value reaches the device without
                // a send, while the earlier P3 edit still has not.
                StateMachine.SwitchDynamicParameterUpdate();
                Parameter("P1").Value = 60d;

                Assert.True(SpinWait.SpinUntil(() => Facade.SendCommand("P1") == "60", 10000));
                Assert.Equal("100", Facade.SendCommand("P3"));
            }
        }

        [Fact]
        public void TerminalHeaderNamesTheConnectedDevice()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);

                Assert.Equal("DFP02", StateMachine.GetScreenModel<TerminalmodeModel>().DeviceCode);
            }
        }

        /// <summary>
        /// ProcessValueFacade words the operating time with WPF TranslatedStrings and cannot run
        /// here: the values are taken where it takes them, from the state machine's event.
        /// </summary>
        [Fact]
        public void ProcessValuesAndPendingErrorAreShownAndAcknowledgeClearsTheError()
        {
            // The device is created with a pending fault "4", which the checks below expect as
            // error code 4.
            using (var device = new SerialDevice("DFP02", fault: "4"))
            {
                Connect(device);
                var received = new TaskCompletionSource<ProcessValuesEventArgs>();
                // TrySetResult keeps the first event only; later process value events are ignored
                // without throwing.
                StateMachine.ProcessValueReceived += (s, e) => received.TrySetResult(e);

                // The call goes through the switcher's active facade, the same object as Facade in
                // this session.
                CommunicationFacadeSwitcher.CommunicationFacade.RefreshProcessValues();

                Assert.True(received.Task.Wait(10000));
                var values = received.Task.Result;
                Assert.Equal(("35", "240"), (values.TemperatureCurrent, values.VoltageCurrent));
                // In the forms ProcessValueFacade splits: max_min, max_errorcount, code_days_minutes;...
                Assert.Equal(("61_12", "26_2", "4_12_30;2_3_5"), (values.TemperatureMax_Min, values.VoltageMax_ErrorCount, values.ErrorCodes));
                Assert.True(SpinWait.SpinUntil(() => StateMachine.ParameterFile.ErrorMessage == "4", 10000));
                // The error reaction list marks error 4 as approved for automatic acknowledgment.
                Assert.Contains(Get<IErrorReactionFacade>().GetAll(), x => x.ErrorCode == 4 && x.AutoAckApproved);

                Facade.ErrorAcknowledgment();

                // After the acknowledgment, the pending error message returns to "0".
                Assert.True(SpinWait.SpinUntil(() => StateMachine.ParameterFile.ErrorMessage == "0", 10000));
            }
        }

        /// <summary>
        /// The device page's signal generator button (ParameterGroupViewModel, a WPF view model) is
        /// followed below it: enabled while A10 is loaded as on and writable in the mode, each press
        /// hands the state machine's amplitude, offset and frequency to the active facade.
        /// </summary>
        [Fact]
        public void SignalGeneratorSendsTheLevelsWhileA10IsOnAndStopsOnTheSecondPress()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                // Expert mode makes A10 writable; the assertion below checks read_write as the
                // expert permission.
                StateMachine.ProgramMode = ProgramMode.Expert;
                var generator = (RangeParameterModel)Parameter("A10");
                generator.Value = generator.Range.Single(x => x.Value == 1);
                Facade.SendParamterFilesToValve();
                // Device value 1, loaded value 1 and a writable permission are the conditions
                // under which the button is enabled.
                Assert.Equal(("1", 1d, GalraViaRightsEnum.read_write), (Facade.SendCommand("A10"), generator.LoadedValue.Value, generator.ExpertPermission));

                StateMachine.Amplitude = 4;
                StateMachine.Offset = 1;
                StateMachine.Frequency = 2;
                // Like the button, press reads the state machine's levels at the moment of each
                // call; the first press starts the generator and the second stops it.
                Action press = () => CommunicationFacadeSwitcher.CommunicationFacade.SignalGenerator(StateMachine.Amplitude, StateMachine.Offset, StateMachine.Frequency, StateMachine.Invert);
                press();

                // Waiting for both levels first puts the stopwatch start right at a change to
                // -100.
                Assert.True(SpinWait.SpinUntil(() => Facade.SendCommand("U4") == "300", 10000));
                Assert.True(SpinWait.SpinUntil(() => Facade.SendCommand("U4") == "-100", 10000));
                // 2 Hz: one period of both levels takes 500 ms.
                var period = System.Diagnostics.Stopwatch.StartNew();
                Assert.True(SpinWait.SpinUntil(() => Facade.SendCommand("U4") == "300", 10000));
                Assert.True(SpinWait.SpinUntil(() => Facade.SendCommand("U4") == "-100", 10000));
                // One period takes 500 ms; the 750 ms bound leaves 250 ms for polling and serial
                // round trips.
                Assert.InRange(period.ElapsedMilliseconds, 0, 750);
                Assert.True(StateMachine.IsSignalGeneratorRunning);

                press();

                Assert.True(SpinWait.SpinUntil(() => !StateMachine.IsSignalGeneratorRunning, 10000));
                // Once stopped, the command value is set back to 0.
                Assert.Equal("0", Facade.SendCommand("U4"));
            }
        }

        /// <summary>
        /// The channel setup (OscilloscopeSettingsFacade.InitModel) builds WPF digital channels and
        /// cannot run here: the recording goes into the series the screen hands over. As in
        /// OscilloscopeSettings.StartOscilloscope, the device is started after the recording is set up.
        /// </summary>
        [Fact]
        public void OscilloscopeRecordsTheStreamUntilStopAndExportsCsv()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                // Setting U4 to 300 before recording makes 300 the first sample of channel 1.
                Facade.SendCommand("U4=300");
                var model = new OscilloscopeSettingsModel
                {
                    TimestampData = new List<DateTime>(),
                    ShowChannel1 = true,
                    ShowChannel2 = true,
                    Channel1FullName = "CMD1",
                    Channel2FullName = "CMD2"
                };
                // The state machine's start call takes 17 series; only the first two are shown
                // channels on the model.
                var series = Enumerable.Range(0, 17).Select(x => new ObservableCollection<double?>()).ToArray();
                model.MeasurementDataChannel1 = series[0];
                model.MeasurementDataChannel2 = series[1];

                StateMachine.StartAutoOscilloscope(OscilloscopeModes.Auto, series[0], series[1], series[2], series[3], series[4], series[5],
                    series[6], series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15],
                    series[16], model.TimestampData);
                Facade.StartOscilloscope();

                // Records until at least ten timestamps exist, then stops; recording in the
                // background goes on until then.
                Assert.True(SpinWait.SpinUntil(() => model.TimestampData.Count >= 10, 10000));
                Facade.StopOscilloscope();
                Assert.False(Facade.IsOscilloscopeActive());
                // First samples of several series at once; series[11] holds 1 while the others
                // carry the device's analog values.
                Assert.Equal((300d, 500d, 120d, -80d, 1d), (series[0][0], series[1][0], series[2][0], series[3][0], series[11][0]));

                var csv = Path.Combine(Folder, "osci.csv");
                Get<OscilloscopeSettingsFacade>().SaveOscilloscopeData(model, csv);
                var lines = File.ReadAllLines(csv);
                // The header names the timestamp and the two channel names, and the first data
                // line carries the first timestamp as a long time string and 300 and 500 in the
                // same column order.
                Assert.Equal("timestamp;CMD1;CMD2;;", lines[0]);
                Assert.Equal(model.TimestampData[0].ToLongTimeString() + ";300;500;;", lines[1]);
            }
        }

        [Fact]
        public void TimedRecordingEndsOnceItsTimeIsUp()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var series = Enumerable.Range(0, 17).Select(x => new List<double?>()).ToArray();
                var timestamps = new List<DateTime>();
                var timeIsUp = 0;
                // Left by an earlier triggered recording (OscilloscopeSettings.CheckTrigger).
                StateMachine.OscilloscopeTriggerReachedAt = 7;

                StateMachine.StartTimedOscilloscope(OscilloscopeModes.Normal, series[0], series[1], series[2], series[3], series[4], series[5],
                    series[6], series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15],
                    series[16], timestamps, () => timeIsUp++, 1);
                Facade.StartOscilloscope();

                Assert.True(SpinWait.SpinUntil(() => timeIsUp > 0, 10000));
                // The count is taken right after the first time-up call; 500 ms later, before the
                // stop, it must not have grown, which shows recording ended at the time-up.
                var recorded = timestamps.Count;
                Thread.Sleep(500);
                Facade.StopOscilloscope();

                Assert.Equal((1, recorded, 0), (timeIsUp, timestamps.Count, StateMachine.OscilloscopeTriggerReachedAt));
                // Every timestamp has a matching value in series[0].
                Assert.True(recorded > 0 && series[0].Count == recorded);
            }
        }

        /// <summary>
        /// The screen stops the device from within its time-is-up call (OscilloscopeSettings.TimeIsUp,
        /// as TriggerReached does after a single sequence); the line then answers text again.
        /// </summary>
        [Fact]
        public void TheTimeIsUpCallCanStopTheDevice()
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var series = Enumerable.Range(0, 17).Select(x => new List<double?>()).ToArray();

                StateMachine.StartTimedOscilloscope(OscilloscopeModes.MeasureOverTime, series[0], series[1], series[2], series[3], series[4], series[5],
                    series[6], series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15],
                    series[16], new List<DateTime>(), () => Facade.StopOscilloscope(), 1);
                Facade.StartOscilloscope();

                Assert.True(SpinWait.SpinUntil(() => series[0].Count > 0, 10000));
                Assert.True(SpinWait.SpinUntil(() => !Facade.IsOscilloscopeActive(), 10000));
                // After that stop the line answers text commands again, here P3 with 100.
                Assert.Equal("100", Facade.SendCommand("P3"));
            }
        }

        [Theory]
        [InlineData(OscilloscopeModes.Single, true)]
        [InlineData(OscilloscopeModes.Normal, false)]
        public void TriggeredRecordingStopsAtTheTriggerOnlyOutsideNormalMode(OscilloscopeModes mode, bool stops)
        {
            using (var device = new SerialDevice("DFP02"))
            {
                Connect(device);
                var series = Enumerable.Range(0, 17).Select(x => new List<double?>()).ToArray();
                var timestamps = new List<DateTime>();
                var triggered = 0;

                // The trigger check sets OscilloscopeTriggerReached once five timestamps exist;
                // triggered counts the calls of the trigger callback.
                StateMachine.StartTriggeredOscilloscope(mode, series[0], series[1], series[2], series[3], series[4], series[5],
                    series[6], series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15],
                    series[16], timestamps, () => triggered++, () => StateMachine.OscilloscopeTriggerReached = timestamps.Count >= 5);
                Facade.StartOscilloscope();

                Assert.True(SpinWait.SpinUntil(() => triggered > 0, 10000));
                // Half a second more of recording: in Single mode the count stays at 5 and the
                // trigger fires once, while in Normal mode recording and triggering go on.
                Thread.Sleep(500);
                Facade.StopOscilloscope();

                // In Normal mode both comparisons must be false: more than five timestamps, and
                // more than one trigger call.
                Assert.Equal(stops, timestamps.Count == 5);
                Assert.Equal(stops, triggered == 1);
            }
        }
    }
}
