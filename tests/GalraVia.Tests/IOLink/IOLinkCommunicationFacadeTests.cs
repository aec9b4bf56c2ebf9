using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using ClosedXML.Excel;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Tests.Facades;
using JALVARIO;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GalraVia.Tests.IOLink
{
    /// <summary>
    /// The IO-Link jobs as the program runs them: the facade bound by the desktop part's
    /// BusinessModule, its state machine, the shipped catalogue and the USB master stand-in.
    /// </summary>
    [Collection("Facades")]
    public class IOLinkCommunicationFacadeTests : FacadeSession, IDisposable
    {
        private readonly IOLinkCommunicationFacade _facade;
        private readonly IOLinkCommunicationService _service;
        private readonly StateMachine _stateMachine;

        /// <summary>
        /// The session starts on the serial facade; the switcher's next switch brings the IO-Link
        /// facade, as the device chooser's switch does.
        /// </summary>
        public IOLinkCommunicationFacadeTests()
        {
            _stateMachine = StateMachine;
            Get<CommunicationFacadeSwitcher>().SwitchFacade();
            _facade = (IOLinkCommunicationFacade)CommunicationFacadeSwitcher.CommunicationFacade;

            // As for the serial facade: its own DataLoadingCompleted handler stops the busy
            // indicator, a WPF call that cannot run here.
            _service = (IOLinkCommunicationService)typeof(IOLinkCommunicationFacade)
                .GetField("_ioLinkCommunicationService", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_facade);
            _service.DataLoadingCompleted -= (EventHandler<DataLoadingCompleteEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<DataLoadingCompleteEventArgs>),
                _facade, typeof(IOLinkCommunicationFacade).GetMethod("OnDataLoadingCompleted", BindingFlags.NonPublic | BindingFlags.Instance));
        }

        public new void Dispose()
        {
            _facade.Disconnect();
            base.Dispose();
        }

        private void Connect()
        {
            _facade.Start("0", 0, "291", "17767");
            Assert.True(SpinWait.SpinUntil(() => _stateMachine.IsDeviceConnected, 10000));
        }

        private object ValueOf(string parameterName)
        {
            return _stateMachine.ParameterFile.Parameters.Single(x => x.Name == parameterName).Value;
        }

        /// <summary>
        /// Control word M with a setpoint beyond the range: the device reports a solenoid fault in
        /// its dynamic error mask and raises error event 0x7710.
        /// </summary>
        private void CauseSolenoidFault()
        {
            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData { Data = new byte[] { 0x04, 0x00, 0x40, 0x00 }, Length = 4 };
        }

        [Fact]
        public void ConnectFindsTheDeviceAndReadsItsParametersIntoTheParameterFile()
        {
            _facade.SearchDevices();
            var device = _stateMachine.GetScreenModel<ChooseConnectedDevicesModel>().ConnectedDevices.Single();
            Assert.Equal(17767, device.DeviceId);
            Assert.Equal(0, device.IOLinkPort);
            Assert.False(device.IsUnknownDevice);

            Connect();

            Assert.True(_stateMachine.ParameterFile.IsIOLinkDevice);
            Assert.Equal(17767, _stateMachine.ParameterFile.DeviceId);
            // The firmware offered for update is the connected device's (StateMachine.AvailableVersions).
            Assert.True(SpinWait.SpinUntil(() => _stateMachine.ConnectedDevice_HW_ID_Key == "17767", 5000));
            Assert.Equal(100d, Convert.ToDouble(ValueOf("65")));
            // The start page names the device and its firmware by the ISDU objects 18 and 23.
            var start = _stateMachine.GetScreenModel<GalraVia.Models.Wpf.MainScreenModel>();
            // The stand-in's revision is 1.2.0 until the firmware update test flashes V1.5.0.
            var revision = ValueOf("23").ToString();
            Assert.Equal(("IOL-DFP-01", revision), (start.ConnectedDeviceName, start.ConnectedDeviceFirmware));
            Assert.Equal(new Version(revision.TrimStart('V')), _stateMachine.ParameterFile.Firmware.Version);
            // The start page's report (MainScreenViewModel) lists the device's parameters.
            var report = new FileInfo(Path.Combine(SessionFolder, "report.xlsx"));
            _stateMachine.CreateXlsxReport(_stateMachine.ParameterFile, new Language { Culture = new CultureInfo("en-US") }, report);
            using (var workbook = new XLWorkbook(report.FullName))
            {
                Assert.Contains(workbook.Worksheet(1).CellsUsed(), x => x.GetString() == "IOL-DFP-01");
            }
        }

        /// <summary>
        /// MainScreenViewModel.OpenSelectedParameterFileInternal with no device connected.
        /// </summary>
        [Fact]
        public void FileSavedWhileConnectedOpensOfflineWithItsParameters()
        {
            Connect();
            var path = SaveFileWithRampUp500();
            _facade.Disconnect();

            var candidate = _stateMachine.ReadParameterFileContents(path);
            _stateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, candidate.Firmware, false);

            Assert.Equal(500d, Convert.ToDouble(candidate.Parameters.Single(x => x.Name == "65").Value));
        }

        /// <summary>
        /// MainScreenViewModel.OpenSelectedParameterFileInternal with the device connected: the file's
        /// values become edits of the device's parameters.
        /// </summary>
        [Fact]
        public void FileOpenedWhileConnectedGivesItsValuesToTheDevicesParameters()
        {
            Connect();
            var path = SaveFileWithRampUp500();
            _stateMachine.ParameterFile.Parameters.Single(x => x.Name == "65").Value = 100d;

            _stateMachine.LoadParameterFile(null, _stateMachine.ReadParameterFileContents(path), false, new FileInfo(path));

            Assert.Equal(500d, Convert.ToDouble(ValueOf("65")));
        }

        /// <summary>
        /// The device page's save, with ramp up time (65) at 500 ms.
        /// </summary>
        private string SaveFileWithRampUp500()
        {
            var path = Path.Combine(SessionFolder, "iolink.pxdx");
            _stateMachine.ParameterFile.Parameters.Single(x => x.Name == "65").Value = 500d;
            _stateMachine.ParameterFile.Filename = new FileInfo(path);
            // The start page, always open in the program, gives the file the device's firmware, which
            // the catalogue's IO-Link type does not name.
            _stateMachine.GetScreenModel<GalraVia.Models.Wpf.MainScreenModel>();
            Get<IDevicePageFacade>().SaveParameterFile(_stateMachine.ParameterFile, true, _stateMachine.ProgramMode, 0);
            return path;
        }

        [Fact]
        public void WrittenParameterIsReadBackAndRefusedIndexesAnswerNA()
        {
            Connect();
            var rampUp = _stateMachine.ParameterFile.Parameters.Single(x => x.Name == "65");
            rampUp.Value = 500d;

            _facade.SendParamterFilesToValve();

            Assert.Equal("01 F4", _facade.SendCommand("65"));
            Assert.False(rampUp.HasDifferentValues);
            Assert.Equal("NA", _facade.SendCommand("70=00 01"));
            Assert.Equal("NA", _facade.SendCommand("999"));
        }

        /// <summary>
        /// The error mask (70) is read-only on the device: the page shows the value the device kept,
        /// the parameter marked with the ISDU error "access denied".
        /// </summary>
        [Fact]
        public void RefusedWriteShowsTheValueTheDeviceKeptAndMarksTheParameter()
        {
            Connect();
            var mask = _stateMachine.ParameterFile.Parameters.Single(x => x.Name == "70");
            mask.Value = 1d;

            _facade.SendParamterFilesToValve();

            Assert.Equal((0L, false, 0x8023), (Convert.ToInt64(mask.Value), mask.HasDifferentValues, mask.Error));
        }

        /// <summary>
        /// Device local (67), a BooleanT object chosen from its off/on range: written as one byte, and
        /// off means the control word comes over the bus (DevicePageFacade).
        /// </summary>
        [Fact]
        public void DeviceLocalChosenOffIsWrittenAndMeansControlWordViaBus()
        {
            Connect();
            var local = (RangeParameterModel)_stateMachine.ParameterFile.Parameters.Single(x => x.IOLinkId == "V_Device_Local");
            local.Value = local.Range.Single(x => x.Value == 0);

            _facade.SendParamterFilesToValve();

            Assert.Equal("00", _facade.SendCommand("67"));
            Assert.False(local.HasDifferentValues);
            var page = _stateMachine.GetScreenModel<GalraVia.Models.Wpf.DevicePageModel>();
            _stateMachine.RefreshScreenModel(page);
            Assert.True(page.IsControlWordViaBus);
        }

        [Fact]
        public void SystemCommandsControlWordAndDynamicParametersReachTheDevice()
        {
            Connect();
            Assert.Equal(clsTMGIOLUSBIF20.eError.OK, _facade.WriteCommandWithReturn(0x0FA1, new byte[] { 0x06 }));
            Assert.NotEqual(clsTMGIOLUSBIF20.eError.OK, _facade.WriteCommandWithReturn(0x0FA1, new byte[] { 0x09 }));

            _facade.Disable();
            Assert.True(_stateMachine.IsDisabledButtonActive);
            _facade.Enable();

            CauseSolenoidFault();
            Assert.False(_stateMachine.IsActiveButtonActive);
            _facade.RefreshDynamicParameters().Wait();
            Assert.Equal(256L, Convert.ToInt64(ValueOf("70")));
            // The device's error event reaches the file with the next status poll.
            Assert.True(SpinWait.SpinUntil(() => _stateMachine.ParameterFile.ErrorMessage == "0x7710", 5000));
            Assert.True(_stateMachine.IsFaultButtonActive);
            // The device page words the event in the session's language.
            var page = _stateMachine.GetScreenModel<GalraVia.Models.Wpf.DevicePageModel>();
            _stateMachine.RefreshScreenModel(page);
            Assert.Equal("Kurzschluss (Magnetfehler)", page.CommunicationMessage);

            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData { Data = new byte[] { 0x04, 0x00, 0x04, 0x00 }, Length = 4 };
            _facade.ErrorAcknowledgment();
            Assert.True(_stateMachine.IsActiveButtonActive);
        }

        /// <summary>
        /// DevicePage re-reads its fault lamp on IOLinkDataOutputChanged.
        /// </summary>
        [Fact]
        public void FaultLampIsReReadWhenTheDeviceReportsItsError()
        {
            Connect();
            var lamp = false;
            _stateMachine.IOLinkDataOutputChanged += (s, e) => lamp = _stateMachine.IsFaultButtonActive;

            CauseSolenoidFault();

            Assert.True(SpinWait.SpinUntil(() => lamp, 5000));
        }

        /// <summary>
        /// The D button (DevicePage.OnDisable), then the M button, which toggles its bit in the
        /// state machine's control word (DevicePage.OnSetControlWordM).
        /// </summary>
        [Fact]
        public void DisabledDeviceStaysDisabledWhenTheControlWordChanges()
        {
            Connect();
            _facade.Disable();

            var data = _stateMachine.InputData?.Data ?? new byte[4];
            data[0] |= 0x04;
            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData { Data = data, Length = 4 };

            Assert.True(_stateMachine.IsControlBitDSet && _stateMachine.IsDisabledButtonActive);
        }

        /// <summary>
        /// The device chooser's search meets a device whose type the catalogue holds inactive.
        /// </summary>
        [Fact]
        public void SearchListsAnInactiveDeviceAsUnknownAndOnlyItsConnectReportsDeviceNotFound()
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(SessionFolder, "GalraVia.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "UPDATE ElectronicType SET IsActive = 0 WHERE Code = $code";
                command.Parameters.AddWithValue("$code", "17767");
                command.ExecuteNonQuery();
            }
            var notFound = 0;
            _stateMachine.DeviceNotFound += (s, e) => notFound++;

            _facade.SearchDevices();
            Assert.True(_stateMachine.GetScreenModel<ChooseConnectedDevicesModel>().ConnectedDevices.Single().IsUnknownDevice);
            Assert.Equal(0, notFound);

            _facade.Start("0", 0, "291", "17767");
            Assert.True(SpinWait.SpinUntil(() => notFound == 1, 5000));
        }

        [Fact]
        public void AfterSwitchingToSerialAndBackADynamicEditKeepsTheDeviceConnected()
        {
            // The session's serial facade, left behind by the switch back, stays subscribed.
            Connect();
            _stateMachine.SwitchDynamicParameterUpdate();
            _stateMachine.ParameterFile.Parameters.Single(x => x.Name == "70").Value = 1d;

            Assert.False(SpinWait.SpinUntil(() => !_stateMachine.IsDeviceConnected, 3000));
        }

        [Fact]
        public void ErrorDetailsGroupHoldsTheErrorMask()
        {
            Connect();

            // DevicePage.OpenDetails opens this group for an IO-Link device.
            Assert.Equal(new[] { "70" }, _stateMachine.ParameterFile.Parameters
                .Where(x => x.ParameterGroup?.ControlType == ControlType.ProzesswerteOszilloskop).Select(x => x.Name));
        }

        [Fact]
        public void PasswordsAreCheckedOnTheDevice()
        {
            Connect();
            Assert.True(_facade.CheckProductionPasswordOK(Encoding.ASCII.GetBytes("valve-prod")));
            Assert.False(_facade.CheckProductionPasswordOK(Encoding.ASCII.GetBytes("Kunde2026")));
            // PasswordRequester's two checks of the customer area: the catalogue's hash, then the device.
            var area = Encoding.ASCII.GetBytes("Kunde2026");
            Assert.Contains(_stateMachine.GetCustomerAreas(), x => x.Password == BitConverter.ToString(SHA1.HashData(area)));
            Assert.True(_facade.CheckCustomerAreaPassword(area));
            Assert.False(_facade.CheckCustomerAreaPassword(Encoding.ASCII.GetBytes("valve-prod")));
            Assert.False(_facade.CheckFirmwarePasswordOK(area));
        }

        [Fact]
        public void FirmwareUpdateReportsCompatibilityRunsToTheEndAndIsRetriedAfterThePasswordStep()
        {
            Connect();
            var overlay = _stateMachine.GetScreenModel<FirmwareupdateOverlayModel>();
            string file = FirmwareFile("V1.5.0");

            // Without the firmware password the update stops at the password step, asks for it (the
            // overlay's PasswordRequester.ShowFirmwarePassword) and offers retry and cancel.
            var asked = new ManualResetEventSlim();
            _stateMachine.FirmwarePasswordRequested += (s, e) => asked.Set();
            _facade.StartFirmwareUpdate(file);
            Assert.True(asked.Wait(5000));
            Assert.True(overlay.RetryButtonVisible && overlay.CancelButtonVisible && !overlay.OkButtonVisible);

            // A wrong password leaves them; with the right one the update runs again to the end.
            Assert.False(_facade.CheckFirmwarePasswordOK(Encoding.ASCII.GetBytes("Kunde2026")));
            Assert.True(overlay.RetryButtonVisible && overlay.CancelButtonVisible);
            Assert.True(_facade.CheckFirmwarePasswordOK(Encoding.ASCII.GetBytes("firmware")));
            _facade.RetryFirmwareUpdate();
            Assert.True(SpinWait.SpinUntil(() => overlay.OkButtonVisible, 5000));
            Assert.Equal(100, overlay.CurrentPercentageNumber);

            // The overlay's OK reads the parameters again; the start page takes the revision with
            // its letter as the file's firmware.
            _facade.ReadAllParametersAsync().Wait();
            _stateMachine.GetScreenModel<GalraVia.Models.Wpf.MainScreenModel>();
            Assert.Equal(new Version(1, 5, 0), _stateMachine.ParameterFile.Firmware.Version);

            // The device reports V1.5.0 now: 1.4.0 is a downgrade.
            Assert.Equal(FirmwareCompatibility.Compatible, _facade.StartFirmwareUpdate(FirmwareFile("1.6.0"), true));
            Assert.Equal(FirmwareCompatibility.FirmwareDowngrade, _facade.StartFirmwareUpdate(FirmwareFile("1.4.0"), true));
            Assert.Equal(FirmwareCompatibility.IncompatibleVersion, _facade.StartFirmwareUpdate(FirmwareFile("2.0.0"), true));
        }

        private string FirmwareFile(string revision)
        {
            var file = Path.Combine(SessionFolder, revision + ".iolfw");
            File.WriteAllText(file, "<IOLinkFWData xmlns=\"http://www.io-link.com/iolfw/2016\" xmlns:f=\"http://www.io-link.com/iolfw/2016\">"
                + "<MetaInfo f:fwRevision=\"" + revision + "\" /></IOLinkFWData>");
            return file;
        }

        [Fact]
        public void OscilloscopeRecordsProcessDataUntilStopped()
        {
            Connect();
            var series = Enumerable.Range(0, 17).Select(x => new List<double?>()).ToArray();
            var timestamps = new List<DateTime>();
            _stateMachine.StartAutoOscilloscope(OscilloscopeModes.Normal, series[0], series[1], series[2], series[3], series[4], series[5], series[6],
                series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15], series[16], timestamps);

            _facade.StartOscilloscope();
            Assert.True(_facade.IsOscilloscopeActive());
            Assert.True(SpinWait.SpinUntil(() => { lock (timestamps) return timestamps.Count > 20; }, 5000));
            _facade.StopOscilloscope();

            Assert.False(_facade.IsOscilloscopeActive());
            Thread.Sleep(50);
            int recorded;
            lock (timestamps) recorded = timestamps.Count;
            Thread.Sleep(100);
            lock (timestamps) Assert.Equal(recorded, timestamps.Count);
        }

        /// <summary>
        /// The oscilloscope screen's settings (OscilloscopeSettingsFacade.InitModel) are built before
        /// any recording, from the speed the state machine reports; at 0 they get no time scale,
        /// channels or series.
        /// </summary>
        [Fact]
        public void OscilloscopeSpeedIsKnownBeforeTheFirstRecording()
        {
            Connect();

            Assert.Equal(1, _stateMachine.GetDeviceOscilloscopeSpeed());
        }

        /// <summary>
        /// The screen names digital channel 1 to 4 after the control word bits D, H, M and R
        /// (OscilloscopeSettingsFacade.SetDigitalChannels); the D button sets bit 0 (DevicePage).
        /// </summary>
        [Fact]
        public void OscilloscopeRecordsTheControlWordBitsInTheirChannels()
        {
            Connect();
            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData { Data = new byte[] { 0x01, 0, 0, 0 }, Length = 4 };
            var series = Enumerable.Range(0, 17).Select(x => new List<double?>()).ToArray();
            var timestamps = new List<DateTime>();
            _stateMachine.StartAutoOscilloscope(OscilloscopeModes.Auto, series[0], series[1], series[2], series[3], series[4], series[5], series[6],
                series[7], series[8], series[9], series[10], series[11], series[12], series[13], series[14], series[15], series[16], timestamps);

            _facade.StartOscilloscope();
            Assert.True(SpinWait.SpinUntil(() => { lock (timestamps) return timestamps.Count > 5; }, 5000));
            _facade.StopOscilloscope();

            Assert.Equal((1d, 0d), (series[4].Last(), series[7].Last()));
        }

        [Fact]
        public void DeviceLostWhileRecordingIsReported()
        {
            Connect();
            var lost = new ManualResetEventSlim();
            _stateMachine.DeviceDisconnectedInOscilloscopeMode += (s, e) => lost.Set();
            _facade.StartOscilloscope();

            // The device drops off the master's port.
            ((clsTMGIOLUSBIF20.clsPort)typeof(IOLinkCommunicationService).GetField("_port", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(_service)).Configuration.Deactivate();

            Assert.True(lost.Wait(5000));
            Assert.False(_stateMachine.IsDeviceConnected);
        }

        [Fact]
        public void DisconnectReleasesTheDevice()
        {
            Connect();
            _facade.Disconnect();

            Assert.Equal("NA", _facade.SendCommand("65"));
        }

        /// <summary>
        /// MainScreenViewModel.DisconnectDevice with a device error pending, then a new connection
        /// to the same device, which starts without the error: its status reaches the new file,
        /// names the device's firmware key again and no error.
        /// </summary>
        [Fact]
        public void ReconnectedDeviceReportsItsOwnStatusAgain()
        {
            Connect();
            CauseSolenoidFault();
            Assert.True(SpinWait.SpinUntil(() => _stateMachine.ParameterFile.ErrorMessage == "0x7710", 5000));
            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData { Data = new byte[4], Length = 4 };
            _facade.Disconnect();
            _stateMachine.IsDeviceConnected = false;
            _stateMachine.ConnectedDevice_HW_ID_Key = null;
            _stateMachine.ParameterFile.IsConnected = false;
            _stateMachine.ParameterFile.Clear();

            Connect();

            Assert.True(SpinWait.SpinUntil(() => _stateMachine.ConnectedDevice_HW_ID_Key == "17767", 5000));
            Assert.True(string.IsNullOrEmpty(_stateMachine.ParameterFile.ErrorMessage));
        }
    }
}
