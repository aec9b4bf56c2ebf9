using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using JALVARIO;

namespace GalraVia.Business.Hardware.BusinessServices
{
    /// <summary>
    /// A device on a port of the IO-Link USB master (JALVARIO clsTMGIOLUSBIF20). Parameters are ISDU
    /// objects named by their index, or "index.subindex", and travel as hex text ("01 F4"); process
    /// data, events, data logging and the firmware update go through the same port.
    /// </summary>
    public class IOLinkCommunicationService : ICommunicationService
    {
        #region private classes variables

        private readonly object _deviceLock = new object();
        private readonly clsTMGIOLUSBIF20 _library = new clsTMGIOLUSBIF20();
        private clsTMGIOLUSBIF20.clsUSBIOLMaster _master;
        private clsTMGIOLUSBIF20.clsPort _port;
        private int _portNumber;
        private int _vendorId;
        private int _deviceId;
        private IElectronicType _electronicType;
        private IDictionary<CommandType, ICommand> _loadedCommands;
        private System.Timers.Timer _lifeCycle;
        private System.Timers.Timer _oscilloscopeTimer;
        private byte[] _outputData = new byte[32];
        private byte[] _inputData = new byte[0];
        private string _errorCode = string.Empty;
        private StatusValuesChangedEventArgs _previousStatus = new StatusValuesChangedEventArgs();
        private string _firmwareFile;
        private int _firmwareRun;
        private uint _sampleTimeUs = 1000;

        #endregion

        #region events

        public event EventHandler<ParameterValuesEventArgs> EditedParameterValuesReceived = delegate { };
        public event EventHandler<ParameterValuesEventArgs> ParameterValuesReceived = delegate { };
        public event EventHandler<StatusValuesChangedEventArgs> StatusValuesUpdated = delegate { };
        public event EventHandler<EventArgs> DataLoadingStarted = delegate { };
        public event EventHandler<DataLoadingCompleteEventArgs> DataLoadingCompleted = delegate { };
        public event EventHandler<CalibrationEventArgs> CalibrationDataReceived = delegate { };
        public event EventHandler<MinMaxEventArgs> MinMaxDataReceived = delegate { };
        public event EventHandler<ProcessValuesEventArgs> ProcessValueReceived = delegate { };
        public event EventHandler<ParameterSetEventArgs> ParameterSetsChanged = delegate { };
        public event EventHandler<MessageEventArgs> MessageOccoured = delegate { };
        public event EventHandler<ExceptionEventArgs> ExceptionOccured = delegate { };
        public event EventHandler<CheckSumEventArgs> CheckSumReceived = delegate { };
        public event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived = delegate { };
        public event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived = delegate { };
        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists = delegate { };
        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive = delegate { };
        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeFound = delegate { };
        public event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged = delegate { };
        public event EventHandler<OscilloscopeValuesEventArgs> OscilloscopeValuesReceived = delegate { };
        public event EventHandler<OsciModeChangedTypeEventArgs> OscilloscopeModeChanged = delegate { };
        public event EventHandler<EventArgs> DeviceDisconnectedInOscilloscopeMode = delegate { };
        public event EventHandler<IntValueEventArgs> ParameterReadProgress = delegate { };

        /// <summary>
        /// Raised with the ISDU errors of a read, keyed by parameter name.
        /// </summary>
        public event EventHandler<ParameterErrorsEventArgs> ParameterErrorsReceived = delegate { };

        /// <summary>
        /// Raised when the device refuses a parameter write.
        /// </summary>
        public event EventHandler<WriteErrorEventArgs> WriteErrorOccured = delegate { };

        /// <summary>
        /// Raised after every step of a firmware update.
        /// </summary>
        public event EventHandler<FWUpdateStatusUpdatedEventArgs> FWUpdateStatusUpdated = delegate { };

        /// <summary>
        /// Raised when the process input data of the device (status word, values) change.
        /// </summary>
        public event EventHandler<EventArgs> InputDataChanged = delegate { };

        /// <summary>
        /// Raised when the device no longer answers on its port.
        /// </summary>
        public event EventHandler<EventArgs> DeviceDisconnected = delegate { };

        #endregion

        #region properties

        public bool InOscilloscopeMode { get; private set; }

        public bool IsConnected { get { return _port != null && _electronicType != null; } }

        public bool IsFirmwareUpdateRunning { get; private set; }

        /// <summary>
        /// Looks up a device type by code (device id) and version (vendor id) while searching.
        /// </summary>
        public Func<string, string, IElectronicType> GetElectronicType { get; set; }

        /// <summary>
        /// The password the firmware update continues with when the device asks for one.
        /// </summary>
        public string FirmwarePassword { get; set; }

        /// <summary>
        /// The process input data last read from the device.
        /// </summary>
        public byte[] InputData { get { return _inputData; } }

        #endregion

        #region search and connection

        /// <summary>
        /// The port names of serial links mean nothing here: every port of the first master is
        /// looked at, and each IO-Link device found is reported with its ids, as found or, when its
        /// type is missing or inactive in the catalogue, as such.
        /// </summary>
        public void SearchDevices(IList<string> ports)
        {
            lock (_deviceLock)
            {
                if (!OpenMaster())
                {
                    RaiseMessageOccurred("NoDevicesFound");
                    return;
                }

                var found = false;
                for (int portNumber = 0; portNumber < _master.Port.Length; portNumber++)
                {
                    var port = _master.Port[portNumber];
                    if (!Operate(port))
                    {
                        continue;
                    }

                    var page = port.Mode.DirectParameterPage1;
                    // The type is not known yet: the IO-Link standard objects product name (18)
                    // and serial number (21) describe the device.
                    var designation = ReadText(port, "18");
                    var serialNumber = ReadText(port, "21");
                    found = true;
                    var args = new ElectronicTypeEventArgs(page.DeviceId().ToString(), page.VendorId().ToString(), _master.Name, 0,
                        designation, serialNumber, page.DeviceId(), page.VendorId(), portNumber);
                    var electronicType = GetElectronicType?.Invoke(args.Type, args.Version);
                    if (GetElectronicType != null && electronicType == null)
                    {
                        ElectronicTypeDoesNotExists(this, args);
                    }
                    else if (electronicType != null && !electronicType.IsActive)
                    {
                        ElectronicTypeIsNotActive(this, args);
                    }
                    else
                    {
                        ElectronicTypeFound(this, args);
                    }
                }

                if (!found)
                {
                    RaiseMessageOccurred("NoDevicesFound");
                }
            }
        }

        public void Start(IConnectionParameter connectionParameter)
        {
            var parameter = (IOLinkConnectionParameter)connectionParameter;
            DataLoadingStarted(this, EventArgs.Empty);

            lock (_deviceLock)
            {
                _portNumber = parameter.Port;
                if (!OpenMaster() || _portNumber >= _master.Port.Length || !Operate(_master.Port[_portNumber]))
                {
                    RaiseMessageOccurred("NoDevicesFound");
                    ElectronicTypeDoesNotExists(this, new ElectronicTypeEventArgs(parameter.DeviceId, parameter.VendorId));
                    return;
                }

                _port = _master.Port[_portNumber];
                _vendorId = _port.Mode.DirectParameterPage1.VendorId();
                _deviceId = _port.Mode.DirectParameterPage1.DeviceId();
                // IO-Link device types are kept with the device id as code and the vendor id as
                // version.
                _electronicType = parameter.GetElectronicType(_deviceId.ToString(), _vendorId.ToString());
                if (_electronicType == null)
                {
                    ElectronicTypeDoesNotExists(this, new ElectronicTypeEventArgs(_deviceId.ToString(), _vendorId.ToString()));
                    return;
                }

                if (!_electronicType.IsActive)
                {
                    ElectronicTypeIsNotActive(this, new ElectronicTypeEventArgs(_deviceId.ToString(), _vendorId.ToString()));
                    _electronicType = null;
                    return;
                }

                _loadedCommands = parameter.GetElectronicTypeCommands(_deviceId.ToString(), _vendorId.ToString());
                _port.IOL_SetCommand(clsTMGIOLUSBIF20.eCommand.PD_OUT_VALID);
                ReadParameters(GetParameterNames(), true);
            }

            RaiseMessageOccurred("DataLoadingCompleted");
            DataLoadingCompleted(this, new DataLoadingCompleteEventArgs(_electronicType, false));
            StartLifeCycle();
        }

        public void Disconnect()
        {
            StopTimer(ref _lifeCycle);
            if (InOscilloscopeMode)
            {
                StopOscilloscope();
            }

            lock (_deviceLock)
            {
                if (_master != null)
                {
                    foreach (var port in _master.Port.Where(x => x != null))
                    {
                        port.Configuration.Deactivate();
                    }

                    _master.IOL_Destroy();
                }

                _master = null;
                _port = null;
                _electronicType = null;
                _inputData = new byte[0];
                _errorCode = string.Empty;
                _previousStatus = new StatusValuesChangedEventArgs();
            }
        }

        private bool OpenMaster()
        {
            if (_master != null)
            {
                return true;
            }

            var masters = _library.GetUSBMaster();
            if (masters.Length == 0 || masters[0].IOL_Create() != clsTMGIOLUSBIF20.eError.OK)
            {
                return false;
            }

            _master = masters[0];
            return true;
        }

        /// <summary>
        /// Configures the port for IO-Link operation and reads its mode; true when a device
        /// answers.
        /// </summary>
        private bool Operate(clsTMGIOLUSBIF20.clsPort port)
        {
            if (port.Configuration.ConfiguredMode != clsTMGIOLUSBIF20.eConfiguredMode.IOLINK_OPERATE)
            {
                port.Configuration.ConfiguredMode = clsTMGIOLUSBIF20.eConfiguredMode.IOLINK_OPERATE;
                if (port.Configuration.IOL_SetPortConfig() != clsTMGIOLUSBIF20.eError.OK)
                {
                    port.Configuration.ConfiguredMode = clsTMGIOLUSBIF20.eConfiguredMode.NC;
                    return false;
                }
            }

            return port.Mode.IOL_GetMode(false) == clsTMGIOLUSBIF20.eError.OK
                && port.Mode.ActualMode == clsTMGIOLUSBIF20.eMode.IOLINK
                && port.Mode.DeviceState.DeviceState == clsTMGIOLUSBIF20.eDeviceState.OPERATE;
        }

        #endregion

        #region parameters

        public Task ReadAllParametersAsync()
        {
            return Task.Run(() =>
            {
                DataLoadingStarted(this, EventArgs.Empty);
                lock (_deviceLock)
                {
                    ReadParameters(GetParameterNames(), true);
                }

                RaiseMessageOccurred("DataLoadingCompleted");
                DataLoadingCompleted(this, new DataLoadingCompleteEventArgs(_electronicType, false));
            });
        }

        public void ReadAllParametersInList(List<string> parameterIdList)
        {
            lock (_deviceLock)
            {
                ReadParameters(parameterIdList, false);
            }
        }

        /// <summary>
        /// Reads one ISDU object; Value stays null and ErrorCode holds the ISDU error (e.g.
        /// 0x8011) when the device refuses it.
        /// </summary>
        public ParameterResponseModel ReadParameter(long id, string name)
        {
            lock (_deviceLock)
            {
                return Read(_port, id, name);
            }
        }

        /// <summary>
        /// Writes one ISDU object and gives the ISDU error, 0 when the device took the value.
        /// </summary>
        public int WriteParameter(string name, byte[] value)
        {
            int index, subindex;
            if (_port == null || !TryGetIsduAddress(name, out index, out subindex))
            {
                return -1;
            }

            int errorCode = 0;
            clsTMGIOLUSBIF20.eError result;
            lock (_deviceLock)
            {
                result = _port.IOL_WriteReq(index, subindex, ref value, ref errorCode);
            }

            if (result != clsTMGIOLUSBIF20.eError.OK || errorCode != 0)
            {
                errorCode = errorCode != 0 ? errorCode : (int)result;
                WriteErrorOccured(this, new WriteErrorEventArgs { ParameterName = name, ErrorCode = errorCode });
            }

            return errorCode;
        }

        /// <summary>
        /// The value of the model is hex text; the ISDU object is the first statement's parameter.
        /// The value read back afterwards is reported as the device's answer, after a refusal
        /// (the value the device kept) together with the ISDU error.
        /// </summary>
        public void SendEditedParameter(IParameter model, IList<IStatement> statements)
        {
            var name = statements.First().ParameterName;
            var errorCode = WriteParameter(name, _library.Utils.GetBytesFromTextHex(model.Value));
            var args = new ParameterValuesEventArgs
            {
                Electronic = _electronicType,
                ParameterValues = new Dictionary<string, string>(),
                ParameterErrors = new Dictionary<string, int>()
            };

            var response = ReadParameter(model.Id, name);
            if (errorCode == 0 || response.ErrorCode == 0)
            {
                args.ParameterValues[name] = response.ErrorCode == 0 ? response.ValueString : model.Value;
            }

            if (errorCode != 0)
            {
                args.ParameterErrors[name] = errorCode;
            }

            EditedParameterValuesReceived(this, args);
        }

        /// <summary>
        /// "name" reads and "name=hex" writes an ISDU object; the answer is the value as hex text,
        /// or "NA" when the device refuses it.
        /// </summary>
        public Task<string> SendCommand(string command)
        {
            return Task.Run(() =>
            {
                var parts = command.Split(new[] { '=' }, 2);
                if (parts.Length == 2 && WriteParameter(parts[0].Trim(), _library.Utils.GetBytesFromTextHex(parts[1].Trim())) != 0)
                {
                    return "NA";
                }

                var response = ReadParameter(0, parts[0].Trim());
                return response.ErrorCode == 0 && response.Value != null ? response.ValueString : "NA";
            });
        }

        /// <summary>
        /// Writes a system command (or any ISDU object at subindex 0) and gives the driver's result;
        /// a refusal by the device counts as RESULT_NOT_SUPPORTED.
        /// </summary>
        public clsTMGIOLUSBIF20.eError WriteCommand(int index, byte[] data)
        {
            if (_port == null)
            {
                return clsTMGIOLUSBIF20.eError.DEVICE_NOT_AVAILABLE;
            }

            int errorCode = 0;
            lock (_deviceLock)
            {
                var result = _port.IOL_WriteReq(index, 0, ref data, ref errorCode);
                return result == clsTMGIOLUSBIF20.eError.OK && errorCode != 0 ? clsTMGIOLUSBIF20.eError.RESULT_NOT_SUPPORTED : result;
            }
        }

        /// <summary>
        /// Runs the device type's LoadFactorySettings command and reads the parameters again.
        /// </summary>
        public async void LoadFactorySettings()
        {
            if (RunCommand(CommandType.LoadFactorySettings) == clsTMGIOLUSBIF20.eError.OK)
            {
                await ReadAllParametersAsync();
            }
        }

        /// <summary>
        /// Runs the device type's WriteParametersToEeprom command.
        /// </summary>
        public void SaveParameter()
        {
            RunCommand(CommandType.WriteParametersToEeprom);
        }

        /// <summary>
        /// Writes each statement of the command: its value as one data byte to the ISDU index named
        /// by its parameter. Stops at the first refusal.
        /// </summary>
        private clsTMGIOLUSBIF20.eError RunCommand(CommandType commandType)
        {
            foreach (var statement in GetStatements(commandType).Where(x => x.HasValue))
            {
                var result = WriteCommand(int.Parse(statement.ParameterName), new[] { byte.Parse(statement.Value) });
                if (result != clsTMGIOLUSBIF20.eError.OK)
                {
                    return result;
                }
            }

            return clsTMGIOLUSBIF20.eError.OK;
        }

        private IEnumerable<IStatement> GetStatements(CommandType commandType)
        {
            ICommand command;
            if (_loadedCommands == null || !_loadedCommands.TryGetValue(commandType, out command))
            {
                return new List<IStatement>();
            }

            return command.Statements;
        }

        /// <summary>
        /// All parameters are read by the PwmParameters command, like on serial devices; without
        /// one, by the names of all parameters of the type.
        /// </summary>
        private IList<string> GetParameterNames()
        {
            var statements = GetStatements(CommandType.PwmParameters);
            return (statements.Any() ? statements : GetStatements(CommandType.Get)).Select(x => x.ParameterName).ToList();
        }

        private string ReadText(CommandType commandType)
        {
            var statement = GetStatements(commandType).FirstOrDefault();
            return statement == null ? "-" : ReadText(_port, statement.ParameterName);
        }

        private void ReadParameters(IList<string> names, bool reportProgress)
        {
            var values = new Dictionary<string, string>();
            var errors = new Dictionary<string, int>();
            for (int i = 0; i < names.Count; i++)
            {
                var response = Read(_port, 0, names[i]);
                if (response.ErrorCode == 0 && response.Value != null)
                {
                    values[names[i]] = response.ValueString;
                }
                else
                {
                    errors[names[i]] = response.ErrorCode;
                }

                if (reportProgress)
                {
                    ParameterReadProgress(this, new IntValueEventArgs((i + 1) * 100 / names.Count));
                }
            }

            if (errors.Count > 0)
            {
                ParameterErrorsReceived(this, new ParameterErrorsEventArgs { ParameterErrors = errors });
            }

            ParameterValuesReceived(this, new ParameterValuesEventArgs
            {
                Electronic = _electronicType,
                ArticleName = ReadText(CommandType.ArticleName),
                SerialNumber = ReadText(CommandType.DeviceNumber),
                ParameterValues = values,
                ParameterErrors = errors
            });
        }

        private ParameterResponseModel Read(clsTMGIOLUSBIF20.clsPort port, long id, string name)
        {
            var response = new ParameterResponseModel { Id = id };
            int index, subindex;
            if (port == null || !TryGetIsduAddress(name, out index, out subindex))
            {
                response.ErrorCode = -1;
                return response;
            }

            byte[] data = null;
            int errorCode = 0;
            var result = port.IOL_ReadReq(index, subindex, ref data, ref errorCode);
            response.ErrorCode = result != clsTMGIOLUSBIF20.eError.OK ? (int)result : errorCode;
            response.Value = response.ErrorCode == 0 ? data ?? new byte[0] : null;
            return response;
        }

        private string ReadText(clsTMGIOLUSBIF20.clsPort port, string name)
        {
            var response = Read(port, 0, name);
            return response.Value == null ? "-" : Encoding.ASCII.GetString(response.Value).TrimEnd('\0');
        }

        /// <summary>
        /// "3516" is index 3516, subindex 0; "110.1" is index 110, subindex 1.
        /// </summary>
        private static bool TryGetIsduAddress(string name, out int index, out int subindex)
        {
            subindex = 0;
            var parts = (name ?? string.Empty).Split('.');
            return int.TryParse(parts[0], out index) && (parts.Length == 1 || (parts.Length == 2 && int.TryParse(parts[1], out subindex)));
        }

        #endregion

        #region passwords

        /// <summary>
        /// Writes the password to the device's password object; the device refuses a wrong one.
        /// </summary>
        public bool CheckPassword(int index, byte[] password)
        {
            return WriteCommand(index, password) == clsTMGIOLUSBIF20.eError.OK;
        }

        #endregion

        #region process data and status

        /// <summary>
        /// Sets the process output data for the device (control word and setpoint) and sends them.
        /// </summary>
        public void WriteOutputData(byte[] data)
        {
            lock (_deviceLock)
            {
                _outputData = new byte[32];
                Array.Copy(data, _outputData, Math.Min(data.Length, _outputData.Length));
                TransferProcessData();
            }
        }

        /// <summary>
        /// Control word bit 0 (D) disables the valve.
        /// </summary>
        public void EnableValve()
        {
            SetControlBit(0, false);
        }

        public void DisableValve()
        {
            SetControlBit(0, true);
        }

        /// <summary>
        /// Pulses control word bit 3 (R, reset fault).
        /// </summary>
        public void ErrorAcknowledgment()
        {
            SetControlBit(3, true);
            SetControlBit(3, false);
        }

        /// <summary>
        /// IO-Link devices deliver no process values of the serial kind.
        /// </summary>
        public void RefreshProcessValues()
        {
            ProcessValueReceived(this, new ProcessValuesEventArgs { IsProcessValueAble = false });
        }

        private void SetControlBit(int bit, bool value)
        {
            lock (_deviceLock)
            {
                _outputData[0] = (byte)(value ? _outputData[0] | (1 << bit) : _outputData[0] & ~(1 << bit));
                TransferProcessData();
            }
        }

        private bool TransferProcessData()
        {
            if (_port == null)
            {
                return false;
            }

            Array.Copy(_outputData, _port.Outputs.Data, _outputData.Length);
            if (_port.IOL_TransferProcessData() != clsTMGIOLUSBIF20.eError.OK)
            {
                return false;
            }

            var inputs = _port.Inputs.Data.Take(_port.Inputs.Length).ToArray();
            if (!inputs.SequenceEqual(_inputData))
            {
                _inputData = inputs;
                InputDataChanged(this, EventArgs.Empty);
            }

            return true;
        }

        private void StartLifeCycle()
        {
            StopTimer(ref _lifeCycle);
            _lifeCycle = new System.Timers.Timer(_electronicType.LifeCycleInterval > 0 ? _electronicType.LifeCycleInterval : 1000);
            _lifeCycle.AutoReset = false;
            _lifeCycle.Elapsed += (sender, args) => OnLifeCycleElapsed();
            _lifeCycle.Start();
        }

        /// <summary>
        /// Exchanges process data, reads pending events and reports the status; a device that no
        /// longer answers is reported once as disconnected. While recording, the data logging owns
        /// the process data: the port's device state tells whether the device still answers.
        /// </summary>
        private void OnLifeCycleElapsed()
        {
            bool connected;
            lock (_deviceLock)
            {
                if (_port == null)
                {
                    return;
                }

                connected = InOscilloscopeMode
                    ? _port.Mode.IOL_GetMode(true) == clsTMGIOLUSBIF20.eError.OK && _port.Mode.DeviceState.DeviceState == clsTMGIOLUSBIF20.eDeviceState.OPERATE
                    : TransferProcessData() && _port.DeviceState.DeviceState == clsTMGIOLUSBIF20.eDeviceState.OPERATE;
                if (connected)
                {
                    ReadEvents();
                }
            }

            RaiseStatusValuesUpdated(connected);
            if (!connected)
            {
                if (InOscilloscopeMode)
                {
                    DeviceDisconnectedInOscilloscopeMode(this, EventArgs.Empty);
                }

                DeviceDisconnected(this, EventArgs.Empty);
                return;
            }

            _lifeCycle?.Start();
        }

        /// <summary>
        /// A data storage upload request (0xFF91) makes the master upload the device's parameters;
        /// an appearing error event becomes the status error code until it disappears.
        /// </summary>
        private void ReadEvents()
        {
            var state = _port.DeviceState;
            while (_master.LastEvent.IOL_ReadEvent(ref state) == clsTMGIOLUSBIF20.eError.OK)
            {
                var lastEvent = _master.LastEvent;
                if (lastEvent.EventCode == 0xFF91)
                {
                    _port.IOL_DS_Command(clsTMGIOLUSBIF20.eDSCommand.UPLOAD);
                }
                else if (lastEvent.Type == clsTMGIOLUSBIF20.eEventType.ERR)
                {
                    _errorCode = lastEvent.Mode == clsTMGIOLUSBIF20.eEventMode.DISAPPEARS ? string.Empty : "0x" + lastEvent.EventCode.ToString("X4");
                }
            }
        }

        private void RaiseStatusValuesUpdated(bool connected)
        {
            var status = new StatusValuesChangedEventArgs
            {
                IsConnected = connected,
                IsIOLinkDevice = true,
                DeviceId = _deviceId,
                VendorId = _vendorId,
                // The update service offers IO-Link firmware per device id (StateMachine.AvailableVersions).
                HW_ID_Key = _deviceId.ToString(),
                ConnectedPortName = _master?.Name ?? string.Empty,
                ElectronicName = _deviceId.ToString(),
                ElectronicVersion = _vendorId.ToString(),
                ErrorCode = _errorCode,
                // Status word bit 2 (active) gives "1" (on), bit 0 (disabled) "0" (off).
                DeviceState = _inputData.Length == 0 ? "2" : (_inputData[0] & 0x04) != 0 ? "1" : (_inputData[0] & 0x01) != 0 ? "0" : "2"
            };

            if (!status.Equals(_previousStatus))
            {
                _previousStatus = status;
                StatusValuesUpdated(this, status);
            }
        }

        #endregion

        #region oscilloscope (data logging)

        /// <summary>
        /// The master logs the process data of the port every millisecond; every 10 ms the logged
        /// entries are handed on as blocks of output then input bytes (see
        /// IOLinkOscilloscopeDataModel), all blocks of one read in one array.
        /// </summary>
        public void StartOscilloscope(bool changeBaudRate)
        {
            lock (_deviceLock)
            {
                _sampleTimeUs = 1000;
                if (_master == null || _master.DataLogging.IOL_StartDataLoggingInBuffer((uint)_portNumber, 0, ref _sampleTimeUs) != clsTMGIOLUSBIF20.eError.OK)
                {
                    return;
                }

                InOscilloscopeMode = true;
            }

            OscilloscopeModeChanged(this, new OsciModeChangedTypeEventArgs(GetDeviceOscilloscopeSpeed()));
            _oscilloscopeTimer = new System.Timers.Timer(10);
            _oscilloscopeTimer.AutoReset = false;
            _oscilloscopeTimer.Elapsed += (sender, args) => OnOscilloscopeElapsed();
            _oscilloscopeTimer.Start();
        }

        public void StopOscilloscope()
        {
            StopTimer(ref _oscilloscopeTimer);
            lock (_deviceLock)
            {
                _master?.DataLogging.IOL_StopDataLogging();
                InOscilloscopeMode = false;
            }

            OscilloscopeModeChanged(this, new OsciModeChangedTypeEventArgs(0));
        }

        /// <summary>
        /// The sample time of the data logging in milliseconds.
        /// </summary>
        public int GetDeviceOscilloscopeSpeed()
        {
            return (int)(_sampleTimeUs / 1000);
        }

        /// <summary>
        /// Logs the process data for the given time and gives the number of entries logged per
        /// second.
        /// </summary>
        public int MeasureDataLoggingRate(int milliseconds)
        {
            if (InOscilloscopeMode)
            {
                return 0;
            }

            uint sampleTime = 1000;
            lock (_deviceLock)
            {
                if (_master == null || _master.DataLogging.IOL_StartDataLoggingInBuffer((uint)_portNumber, 0, ref sampleTime) != clsTMGIOLUSBIF20.eError.OK)
                {
                    return 0;
                }
            }

            Thread.Sleep(milliseconds);
            lock (_deviceLock)
            {
                var entries = ReadLoggingEntries();
                _master.DataLogging.IOL_StopDataLogging();
                return entries.Length * 1000 / milliseconds;
            }
        }

        private void OnOscilloscopeElapsed()
        {
            clsTMGIOLUSBIF20.clsUSBIOLMaster.clsDataLogging.clsLoggingEntry[] entries;
            lock (_deviceLock)
            {
                if (!InOscilloscopeMode)
                {
                    return;
                }

                entries = ReadLoggingEntries();
            }

            if (entries.Length > 0)
            {
                var block = entries.SelectMany(x => x.OutData.Concat(x.InData)).ToArray();
                OscilloscopeValuesReceived(this, new OscilloscopeValuesEventArgs(block, entries[0].OutData.Length, entries[0].InData.Length));
            }

            _oscilloscopeTimer?.Start();
        }

        private clsTMGIOLUSBIF20.clsUSBIOLMaster.clsDataLogging.clsLoggingEntry[] ReadLoggingEntries()
        {
            var data = new byte[0];
            uint status = 0;
            if (_master.DataLogging.IOL_ReadLoggingBuffer(ref data, ref status) != clsTMGIOLUSBIF20.eError.OK)
            {
                return new clsTMGIOLUSBIF20.clsUSBIOLMaster.clsDataLogging.clsLoggingEntry[0];
            }

            return _master.DataLogging.IOL_AnalyzeLoggingBuffer(ref data) ?? new clsTMGIOLUSBIF20.clsUSBIOLMaster.clsDataLogging.clsLoggingEntry[0];
        }

        #endregion

        #region firmware update

        /// <summary>
        /// Runs the update from a firmware meta file in the background, step by step, reporting each
        /// step; a second start while one runs is ignored. Without FirmwarePassword the update
        /// stops at the password step and asks for it.
        /// </summary>
        public void StartFirmwareUpdate(string fileName)
        {
            int run;
            lock (_deviceLock)
            {
                if (IsFirmwareUpdateRunning || _port == null)
                {
                    return;
                }

                IsFirmwareUpdateRunning = true;
                _firmwareFile = fileName;
                run = ++_firmwareRun;
            }

            Task.Run(() => RunFirmwareUpdate(fileName, run));
        }

        /// <summary>
        /// Ends the last update where it is, aborts it on the device and starts it again from the
        /// same file.
        /// </summary>
        public void RetryFirmwareUpdate()
        {
            if (_firmwareFile == null || _port == null)
            {
                return;
            }

            var status = new clsTMGIOLUSBIF20.clsFwUpdateStatus();
            lock (_deviceLock)
            {
                _firmwareRun++;
                _port.FirmwareUpdate.Abort(ref status);
                IsFirmwareUpdateRunning = false;
            }

            StartFirmwareUpdate(_firmwareFile);
        }

        /// <summary>
        /// Every step runs only while this is still the current run (a retry starts a new one).
        /// </summary>
        private void RunFirmwareUpdate(string fileName, int run)
        {
            var info = new clsTMGIOLUSBIF20.clsFwUpdateInfo();
            var status = new clsTMGIOLUSBIF20.clsFwUpdateStatus();
            var result = clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_OK;
            try
            {
                var requestPassword = false;
                do
                {
                    lock (_deviceLock)
                    {
                        if (run != _firmwareRun)
                        {
                            return;
                        }

                        if (status.nextState == clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE)
                        {
                            result = _port.FirmwareUpdate.StartByMetafile(fileName, ref info, ref status);
                        }
                        else
                        {
                            // Every step reports its own status object.
                            status = new clsTMGIOLUSBIF20.clsFwUpdateStatus();
                            result = _port.FirmwareUpdate.IOL_FwUpdateContinue(FirmwarePassword ?? string.Empty, ref status);
                        }

                        requestPassword = status.nextState == clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_PASSWORD && FirmwarePassword == null;
                    }

                    RaiseFirmwareUpdateStatus(result, status, requestPassword);
                }
                while (result == clsTMGIOLUSBIF20.eFwUpdateReturnValue.FWUPDATE_RET_OK && !requestPassword
                    && status.nextState != clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE
                    && status.nextState != clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_ERROR);
            }
            finally
            {
                lock (_deviceLock)
                {
                    if (run == _firmwareRun)
                    {
                        IsFirmwareUpdateRunning = false;
                    }
                }
            }
        }

        private void RaiseFirmwareUpdateStatus(clsTMGIOLUSBIF20.eFwUpdateReturnValue result, clsTMGIOLUSBIF20.clsFwUpdateStatus status, bool requestPassword)
        {
            FWUpdateStatusUpdated(this, new FWUpdateStatusUpdatedEventArgs
            {
                UpdateReturnValue = result,
                UpdateStatus = status,
                RequestPassword = requestPassword,
                PercentComplete = status.BlobStatus.PercentComplete
            });
        }

        #endregion

        private void RaiseMessageOccurred(string key, params object[] parameters)
        {
            MessageOccoured(this, new MessageEventArgs(key, parameters));
        }

        private static void StopTimer(ref System.Timers.Timer timer)
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Dispose();
                timer = null;
            }
        }
    }
}
