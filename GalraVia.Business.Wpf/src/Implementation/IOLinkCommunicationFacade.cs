/*
 * Connects the application to IO-Link devices through an IOLinkCommunicationService that it
 * creates itself, and passes the service's events to the shared StateMachine. The StateMachine
 * builds and updates the open parameter file from those events. Calls from the screens go the
 * other way: the value converter set turns parameter values into hex text, which is written as
 * ISDU objects, and control word and setpoint changes are written as process output data. The two
 * handlers that react to StateMachine events write only while CommunicationFacadeSwitcher holds
 * this facade. A BackgroundWorker, created on the first signal generator call, toggles the
 * setpoint until it is cancelled or the device disconnects.
 */
using AutoMapper;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Models;
using GalraVia.Models;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Shared.ValueConverterSets;
using JALVARIO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using ParameterModel = GalraVia.Models.Wpf.Parameters.ParameterModel;

namespace GalraVia.Business.Wpf.Implementation
{
    /// <summary>
    /// The communication facade for IO-Link devices on the USB master. Parameters are ISDU objects
    /// named by their index; their values travel as hex text, converted by the IO-Link value
    /// converter set.
    /// </summary>
    public class IOLinkCommunicationFacade : AbstractBusinessFacade, ISerialCommunicationService
    {
        #region ISDU indexes of the device's own objects

        /// <summary>
        /// Indexes passed to the service's CheckPassword: the production, firmware and customer
        /// area passwords each have their own.
        /// </summary>
        private const int ProductionPasswordIndex = 0x0FA2;
        private const int FirmwarePasswordIndex = 0x0FA3;
        private const int CustomerAreaPasswordIndex = 0x2712;
        /// <summary>
        /// These names are given as text. FirmwareRevisionParameter is read with ReadParameter
        /// during the compatibility check, and the measurement point names go through SendCommand
        /// as read commands. The measurement point names are internal, so other classes of the
        /// assembly can use them.
        /// </summary>
        private const string FirmwareRevisionParameter = "23";
        internal const string MeasurementPointAParameter = "3516";
        internal const string MeasurementPointBParameter = "3517";

        /// <summary>
        /// One setpoint step of the process data in percent, as IOLinkOscilloscopeDataModel scales
        /// it.
        /// </summary>
        private const double SetpointScale = 0.00610352;

        #endregion

        private readonly ParameterService _parameterService;
        private readonly ParameterSetService _parameterSetService;
        private readonly CommandService _commandService;
        private readonly ElectronicTypeService _electronicTypeService;
        private readonly IOLinkCommunicationService _ioLinkCommunicationService;
        private readonly StateMachine _stateMachine;
        private readonly SettingsService _settingsService;
        private readonly DeviceModelService _deviceModelService;
        private readonly IParameterValueConverterSet _parameterValueConverterSet;
        /// <summary>
        /// Null until the first SignalGenerator call, then reused, so its handlers are attached
        /// only once.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// The empty delegates let the On... handlers raise these events without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event EventHandler<EventArgs> DataLoadingCompleted = delegate { };
        public event EventHandler<EventArgs> DataLoadingStarted = delegate { };
        public event EventHandler<ServiceFileEventArgs> ServiceFileReceived = delegate { };
        public event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged = delegate { };

        public IOLinkCommunicationFacade(IUnitOfWorkFactory transactionFactory,
            IApplicationServiceContext applicationServiceContext,
            IMapper mapper,
            ParameterService parameterService,
            CommandService commandService,
            ElectronicTypeService electronicTypeService,
            ParameterSetService parameterSetService,
            StateMachine stateMachine,
            SettingsService settingsService,
            DeviceModelService deviceModelService,
            IApplicationServiceContext serviceContext,
            IParameterValueConverterSet parameterValueConverterSet) :
            base(transactionFactory, applicationServiceContext, mapper)
        {
            _stateMachine = stateMachine;
            _parameterValueConverterSet = parameterValueConverterSet;
            // The service is created here, not injected, so this facade owns it. GetElectronicType
            // lets the service look up a type in the catalogue by type and version.
            _ioLinkCommunicationService = new IOLinkCommunicationService() { GetElectronicType = GetElectronicType };

            _ioLinkCommunicationService.DataLoadingStarted += OnDataLoadingStarted;
            // Multicast handlers run in subscription order. On completion, this facade's handler
            // stops the busy indicator and re-raises first, then the state machine's two handlers
            // build or refresh the open file.
            _ioLinkCommunicationService.DataLoadingCompleted += OnDataLoadingCompleted;
            _ioLinkCommunicationService.ElectronicTypeOptionsChanged += OnElectronicTypeChanged;

            // From here on, the state machine receives the device's events and keeps the open
            // parameter file, the connection state and the oscilloscope recording in step with
            // them.
            _ioLinkCommunicationService.EditedParameterValuesReceived += _stateMachine.OnEditedParameterValuesReceived;
            _ioLinkCommunicationService.ParameterValuesReceived += _stateMachine.OnParameterValuesReceived;
            _ioLinkCommunicationService.StatusValuesUpdated += _stateMachine.OnStatusValuesUpdated;
            _ioLinkCommunicationService.DataLoadingStarted += _stateMachine.OnDataLoadingStarted;
            _ioLinkCommunicationService.DataLoadingCompleted += _stateMachine.OnDataLoadingCompleted;
            _ioLinkCommunicationService.DataLoadingCompleted += _stateMachine.DataLoadingCompleted;
            _ioLinkCommunicationService.ProcessValueReceived += _stateMachine.OnProcessValueReceived;
            _ioLinkCommunicationService.MessageOccoured += _stateMachine.OnMessageOccoured;
            _ioLinkCommunicationService.ExceptionOccured += _stateMachine.OnExceptionOccured;
            _ioLinkCommunicationService.ElectronicTypeDoesNotExists += _stateMachine.OnElectronicTypeDoesNotExists;
            _ioLinkCommunicationService.ElectronicTypeIsNotActive += _stateMachine.OnElectronicTypeIsNotActive;
            _ioLinkCommunicationService.ElectronicTypeFound += _stateMachine.OnElectronicTypeFound;
            _ioLinkCommunicationService.OscilloscopeValuesReceived += _stateMachine.OnOscilloscopeValuesReceived;
            _ioLinkCommunicationService.ParameterReadProgress += _stateMachine.UpdateParameterReadProgress;
            _ioLinkCommunicationService.DeviceDisconnectedInOscilloscopeMode += _stateMachine.OnDeviceDisconnectedInOscilloscopeMode;
            _ioLinkCommunicationService.OscilloscopeModeChanged += _stateMachine.OnOscilloscopeModeChanged;
            _ioLinkCommunicationService.FWUpdateStatusUpdated += _stateMachine.OnFWUpdateStatusUpdated;
            _ioLinkCommunicationService.DeviceDisconnected += _stateMachine.OnIOLinkDeviceDisconnected;
            // New process input data from the device becomes the state machine's OutputData, which
            // raises IOLinkDataOutputChanged for the device page.
            _ioLinkCommunicationService.InputDataChanged += OnDeviceDataChanged;

            // Parameter edits are written to the device at once; control word changes made on the
            // device page go out as process data.
            _stateMachine.SaveParameter += OnSaveParameter;
            // The state machine raises IOLinkDataInputChanged from its InputData setter. So every
            // assignment of InputData, including the one in SetControlBitD, is written to the
            // device by OnControlDataChanged.
            _stateMachine.IOLinkDataInputChanged += OnControlDataChanged;

            _parameterService = parameterService;
            _commandService = commandService;
            _parameterSetService = parameterSetService;
            _electronicTypeService = electronicTypeService;
            _settingsService = settingsService;
            _deviceModelService = deviceModelService;
        }

        #region connection

        public void SearchDevices()
        {
            // The master's ports are searched; the serial device interfaces do not apply.
            _ioLinkCommunicationService.SearchDevices(new List<string>());
        }

        /// <summary>
        /// The port is the IO-Link port number of the master; the baud rate does not apply.
        /// </summary>
        public void Start(string port, int baudRate, string vendorId, string deviceId)
        {
            // Stopped in OnDataLoadingCompleted when the service reports that loading has
            // finished.
            BusyIndicator.Start();

            // int.Parse throws FormatException for a port that is not a number, and it does so
            // here, before the connection task starts. The two delegates let the service fetch the
            // electronic type and its commands from the database while it connects.
            var parameter = new IOLinkConnectionParameter()
            {
                Port = int.Parse(port),
                VendorId = vendorId,
                DeviceId = deviceId,
                GetElectronicTypeCommands = GetElectronicTypeCommands,
                GetElectronicType = GetElectronicType
            };

            _stateMachine.SetCurrentLoadingStep(Translation.Engine.TranslateString("LoadingParamters"));
            // The connection runs on a pool thread and Start returns at once; results arrive only
            // through the service events wired in the constructor.
            Task.Run(() => _ioLinkCommunicationService.Start(parameter));
        }

        public void Disconnect()
        {
            _ioLinkCommunicationService.Disconnect();
        }

        #region Dependency Injection
        /// <summary>
        /// Called by the service through the delegates set in the constructor and in Start. Each
        /// call opens its own unit of work and returns null for a type and version the catalogue
        /// does not have.
        /// </summary>
        public GalraVia.Hardware.Interfaces.IElectronicType GetElectronicType(string type, string version)
        {
            using (var transaction = _unitOfWorkFactory.Create())
            {
                var electronicType = _electronicTypeService.GetElectronicType(transaction, type, version);
                return electronicType == null ? null : _mappingEngine.Map<ElectronicTypeModel>(electronicType);
            }
        }

        private IDictionary<CommandType, Business.Hardware.Interfaces.ICommand> GetElectronicTypeCommands(string type, string version)
        {
            using (var transaction = _unitOfWorkFactory.Create())
            {
                return _commandService.GetElectronicTypeCommands(transaction, type, version, true);
            }
        }
        #endregion

        #endregion

        #region parameters

        public async Task ReadAllParametersAsync()
        {
            // Uses the same loading caption as Start; read progress comes through the state
            // machine's UpdateParameterReadProgress.
            _stateMachine.SetCurrentLoadingStep(Translation.Engine.TranslateString("LoadingParamters"));
            await _ioLinkCommunicationService.ReadAllParametersAsync();
        }

        /// <summary>
        /// Reads the parameters marked dynamic and sets the device's values on the parameters of
        /// the parameter file, as loaded values.
        /// </summary>
        public async Task RefreshDynamicParameters()
        {
            // ToList fixes the set of parameters, so the Zip below pairs each parameter with the
            // response read for it, by position.
            var dynamicParameters = _stateMachine.ParameterFile.Parameters.Where(x => x.IsDynamic).ToList();
            // The reads run one after another on a pool thread. Nothing is applied until every
            // read has answered.
            var responses = await Task.Run(() => dynamicParameters.Select(x => _ioLinkCommunicationService.ReadParameter(x.ID, x.Name)).ToList());

            // A response with a non-zero ErrorCode is skipped, and its parameter keeps its current
            // value.
            foreach (var item in dynamicParameters.Zip(responses, (parameter, response) => new { parameter, response }).Where(x => x.response.ErrorCode == 0))
            {
                // Init with true makes the device's value also the loaded value, so the parameter
                // does not count as changed.
                item.parameter.Init(new KeyValuePair<string, string>(item.parameter.Name, item.response.ValueString), _parameterValueConverterSet, true, _stateMachine.ProgramMode);
            }
        }

        /// <summary>
        /// The value of a parameter as the device takes it: hex text in the parameter's IO-Link
        /// data type.
        /// </summary>
        public string GetParameterValue(ParameterModel parameterModel)
        {
            // A null DataValue gives null, which callers pass on to SendEditedParameter as the
            // value.
            var value = parameterModel.DataValue;
            if (value == null)
            {
                return null;
            }

            var dataType = parameterModel.IOLinkDataType;
            // Cases are tried from top to bottom, so a model that matches several of these types
            // uses the first. Any type not listed is converted as a number.
            switch (parameterModel)
            {
                case TextParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertTextValue(value, dataType);
                case RangeStringParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertRangeStringValue(value, dataType);
                case WriteOnlyParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertWriteOnlyValue(value, dataType);
                case RangeParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertRangeValue(value, dataType);
                case BitEncodingParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertBitEncodingValue(value, dataType);
                case LinearParameterModel _:
                    return _parameterValueConverterSet.ReverseConvertLinearValue(value, dataType);
                default:
                    return _parameterValueConverterSet.ReverseConvertNumberValue(value, dataType);
            }
        }

        private void OnSaveParameter(object sender, SaveParameterEventArgs e)
        {
            // Only the Wpf ParameterModel can be written; any other model in the event is ignored.
            var parameter = e.ParameterModel as ParameterModel;

            // The state machine's SaveParameter event can have other subscribers; only the facade
            // that CommunicationFacadeSwitcher currently holds writes the edit.
            if (parameter != null && CommunicationFacadeSwitcher.CommunicationFacade == this)
            {
                SendEditedParameter(parameter, GetParameterValue(parameter));
            }
        }

        /// <summary>
        /// Writes the value (hex text) to the ISDU object named like the parameter; the device's
        /// answer comes back through EditedParameterValuesReceived.
        /// </summary>
        private void SendEditedParameter(ParameterModel parameter, string value)
        {
            // The hardware model carries only the id and the hex value; the statement carries the
            // parameter's name.
            var model = new GalraVia.Hardware.Models.ParameterModel() { Id = parameter.ID, Value = value };
            _ioLinkCommunicationService.SendEditedParameter(model, new List<Business.Hardware.Interfaces.IStatement> { new StatementModel(parameter.Name) });
        }

        public void SendParamterFilesToValve()
        {
            // Parameters with no data value are left out, and SendParameters then keeps only those
            // with HasDifferentValues.
            SendParameters(_stateMachine.ParameterFile.Parameters.Where(x => x.DataValue != null));
        }

        public void SendParamterFilesToValve(IList<long> ids)
        {
            // Selects by id, so a parameter whose id is not in the list is never sent, whatever
            // its state.
            SendParameters(_stateMachine.ParameterFile.Parameters.Where(x => ids.Contains(x.ID)));
        }

        /// <summary>
        /// Writes every changed parameter; the device's answer gives its value and loaded value.
        /// </summary>
        private void SendParameters(IEnumerable<ParameterModel> parameters)
        {
            // Only parameters with HasDifferentValues set are written, each with its own ISDU
            // write; the filter is evaluated once, before the first write.
            foreach (var item in parameters.Where(x => x.HasDifferentValues).ToList())
            {
                SendEditedParameter(item, GetParameterValue(item));
                // Marks that the device holds values that are not saved yet; SaveParamterToValve
                // clears it.
                _stateMachine.ParameterFile.HasSaveToValve = true;
            }

            // A type without a save parameter has nothing to save, so the flag is cleared again
            // even after writes.
            if (!_stateMachine.ElectronicType.HasSaveParameter)
            {
                _stateMachine.ParameterFile.HasSaveToValve = false;
            }
        }

        public void SendParameterToValve(ParameterModel parameterModel, string value, bool loadValueAfterWrtie)
        {
            SendEditedParameter(parameterModel, value);

            if (loadValueAfterWrtie)
            {
                // The loaded value is taken at once, without waiting for the device's echo in
                // EditedParameterValuesReceived.
                parameterModel.LoadedValue = parameterModel.Value;
            }
        }

        public void SaveParamterToValve()
        {
            // The save command is sent only for types that have one; the pending flag is cleared
            // either way.
            if (_stateMachine.ElectronicType.HasSaveParameter)
            {
                _ioLinkCommunicationService.SaveParameter();
            }
            _stateMachine.ParameterFile.HasSaveToValve = false;
        }

        public void ResetVentil()
        {
            _ioLinkCommunicationService.LoadFactorySettings();
        }

        /// <summary>
        /// "index" reads, "index=hex" writes an ISDU object; "NA" when the device refuses or does
        /// not answer within 5 s.
        /// </summary>
        public string SendCommand(string command)
        {
            // Blocks the calling thread for up to 5 s.
            var response = _ioLinkCommunicationService.SendCommand(command);

            // On timeout, Wait returns false and leaves the task running. A faulted task makes
            // Wait throw an AggregateException instead of returning "NA".
            if (response.Wait(5000))
            {
                return response.Result;
            }

            return "NA";
        }

        /// <summary>
        /// Writes a system command; only eError.OK means the device carried it out.
        /// </summary>
        public clsTMGIOLUSBIF20.eError WriteCommandWithReturn(int index, byte[] data)
        {
            // The error code comes straight from the service; nothing here waits for it or
            // retries.
            return _ioLinkCommunicationService.WriteCommand(index, data);
        }

        #endregion

        #region passwords

        public bool CheckProductionPasswordOK(byte[] password)
        {
            return _ioLinkCommunicationService.CheckPassword(ProductionPasswordIndex, password);
        }

        public bool CheckCustomerAreaPassword(byte[] password)
        {
            return _ioLinkCommunicationService.CheckPassword(CustomerAreaPasswordIndex, password);
        }

        /// <summary>
        /// A password the device accepts is kept for the password step of a firmware update.
        /// </summary>
        public bool CheckFirmwarePasswordOK(byte[] password)
        {
            var isPasswordOK = _ioLinkCommunicationService.CheckPassword(FirmwarePasswordIndex, password);
            if (isPasswordOK)
            {
                // The accepted bytes are kept as ASCII text on the service; any byte above 127
                // decodes as '?'.
                _ioLinkCommunicationService.FirmwarePassword = Encoding.ASCII.GetString(password);
            }

            return isPasswordOK;
        }

        #endregion

        #region firmware update

        /// <summary>
        /// With checkMajorVersion the firmware file is only compared with the device: another major
        /// version is incompatible, a lower version a downgrade, and the caller starts a
        /// compatible update with a second call. Without it the update starts; progress comes
        /// through the state machine's firmware update status.
        /// </summary>
        public FirmwareCompatibility StartFirmwareUpdate(string fileName, bool checkMajorVersion = false)
        {
            if (checkMajorVersion)
            {
                // Reads and deserialises the whole firmware file. A file without MetaInfo or
                // FwRevision gives a null version, and so IncompatibleVersion. An unreadable file
                // throws from File.OpenRead or from the serializer.
                var fileVersion = ParseVersion(ReadFirmwareFile(fileName).MetaInfo?.FwRevision);
                // Reads with parameter id 0 and the revision parameter's name; the device's answer
                // is decoded as ASCII text.
                var response = _ioLinkCommunicationService.ReadParameter(0, FirmwareRevisionParameter);
                var deviceVersion = ParseVersion(response.Value == null ? null : Encoding.ASCII.GetString(response.Value));

                // Example: a 2.0.0 file against a 1.5.3 device differs in major version and is
                // incompatible. A missing version on either side counts the same way.
                if (fileVersion == null || deviceVersion == null || fileVersion.Major != deviceVersion.Major)
                {
                    return FirmwareCompatibility.IncompatibleVersion;
                }

                // Example: a 1.4.0-b2 file against a V1.3.1 device parses to 1.4.0 and 1.3.1, with
                // the same major version and higher, so Compatible. A 1.2.0 file against a 1.3.0
                // device is FirmwareDowngrade, and equal versions are Compatible. System.Version
                // ranks a missing part lower, so a 1.3 file against a 1.3.0 device is a downgrade.
                return fileVersion < deviceVersion ? FirmwareCompatibility.FirmwareDowngrade : FirmwareCompatibility.Compatible;
            }

            // Only the start is requested. The update reports through FWUpdateStatusUpdated to the
            // state machine, whose overlay model shows retry on failure.
            _ioLinkCommunicationService.StartFirmwareUpdate(fileName);
            return FirmwareCompatibility.Compatible;
        }

        public void RetryFirmwareUpdate()
        {
            _ioLinkCommunicationService.RetryFirmwareUpdate();
        }

        private static IOLinkFirmwareFile ReadFirmwareFile(string fileName)
        {
            // The stream is closed when deserialisation ends, whether or not it throws.
            using (var stream = File.OpenRead(fileName))
            {
                return (IOLinkFirmwareFile)new XmlSerializer(typeof(IOLinkFirmwareFile)).Deserialize(stream);
            }
        }

        /// <summary>
        /// "1.2.0" and "1.2.0-b7" both give 1.2.0; null when the text holds no version.
        /// </summary>
        private static Version ParseVersion(string text)
        {
            Version version;
            // Everything from the first '-' on is dropped, then the spaces and a leading V or v.
            // Example: " V1.2.0-b7" gives "1.2.0". Null becomes an empty string, which does not
            // parse.
            var plain = (text ?? string.Empty).Split('-')[0].Trim().TrimStart('V', 'v');
            // Version.TryParse needs two to four numeric parts, so a bare "1" also gives null.
            return Version.TryParse(plain, out version) ? version : null;
        }

        #endregion

        #region process data

        private void OnControlDataChanged(object sender, EventArgs e)
        {
            // Nothing is written before the state machine holds control data, and only the active
            // facade writes.
            if (_stateMachine.InputData?.Data != null && CommunicationFacadeSwitcher.CommunicationFacade == this)
            {
                _ioLinkCommunicationService.WriteOutputData(_stateMachine.InputData.Data);
            }
        }

        private void OnDeviceDataChanged(object sender, EventArgs e)
        {
            // The service's current input data; its length is stored as a byte.
            var data = _ioLinkCommunicationService.InputData;
            // Setting OutputData raises IOLinkDataOutputChanged, on which the device page reads
            // the status bits.
            _stateMachine.OutputData = new clsTMGIOLUSBIF20.ClsPortProcessData() { Data = data, Length = (byte)data.Length };
        }

        public void Enable()
        {
            SetControlBitD(false);
        }

        public void Disable()
        {
            SetControlBitD(true);
        }

        /// <summary>
        /// Bit 0 (D) of the control word the state machine holds: every later control word write
        /// keeps it.
        /// </summary>
        private void SetControlBitD(bool value)
        {
            // ToArray copies the held bytes, so the previous InputData object stays unchanged.
            // When none is held, four zero bytes are used.
            var data = (_stateMachine.InputData?.Data ?? new byte[4]).ToArray();
            // Example: byte 0 of 0x0C becomes 0x0D when the bit is set (Disable) and stays 0x0C
            // when it is cleared (Enable).
            data[0] = (byte)(value ? data[0] | 0x01 : data[0] & ~0x01);
            // Assigning InputData raises IOLinkDataInputChanged, and OnControlDataChanged then
            // writes the new bytes to the device.
            _stateMachine.InputData = new clsTMGIOLUSBIF20.ClsPortProcessData() { Data = data, Length = (byte)data.Length };
        }

        public void ErrorAcknowledgment()
        {
            _ioLinkCommunicationService.ErrorAcknowledgment();
        }

        public void RefreshProcessValues()
        {
            _ioLinkCommunicationService.RefreshProcessValues();
        }

        /// <summary>
        /// Toggles the setpoint of the process data between amplitude / 2 + offset and
        /// -(amplitude / 2 - offset) percent at the given frequency; a second call stops it.
        /// </summary>
        public void SignalGenerator(double amplitude, double offset, double frequency, bool invert)
        {
            // While no device is connected the call does nothing: it neither starts nor stops the
            // generator.
            if (_stateMachine.IsDeviceConnected)
            {
                // The same call toggles. A running worker is asked to cancel, and
                // DoSignalGeneration then ends its loop and sets the setpoint back to 0.
                if (_backgroundWorker != null && _backgroundWorker.IsBusy)
                {
                    _backgroundWorker.CancelAsync();
                }
                else
                {
                    if (_backgroundWorker == null)
                    {
                        _backgroundWorker = new BackgroundWorker();
                        // DoWork handlers run in the order they were attached, so the state
                        // machine marks the generator as running before the loop starts.
                        _backgroundWorker.DoWork += _stateMachine.OnSignalGeneratorRunning;
                        _backgroundWorker.RunWorkerCompleted += _stateMachine.OnSignalGeneratorCompleted;
                        _backgroundWorker.DoWork += DoSignalGeneration;
                        _backgroundWorker.WorkerSupportsCancellation = true;
                    }

                    // The arguments travel as one double array; invert becomes -1 or 1 so that it
                    // scales both levels.
                    _backgroundWorker.RunWorkerAsync(new[] { amplitude, offset, frequency, invert ? -1.0 : 1.0 });
                }
            }
        }

        private void DoSignalGeneration(object sender, DoWorkEventArgs e)
        {
            var arguments = (double[])e.Argument;
            // Example: amplitude 10 and offset 2 without invert give levels 7 and -3; with invert
            // they become -7 and 3.
            var levels = new[] { (arguments[0] / 2 + arguments[1]) * arguments[3], -(arguments[0] / 2 - arguments[1]) * arguments[3] };
            var stopWatch = Stopwatch.StartNew();
            var level = 0;
            // The first level is sent at once, before the first wait.
            SetSetpoint(levels[level]);
            // The loop also ends when the device disconnects, without any cancel.
            while (!_backgroundWorker.CancellationPending && _stateMachine.IsDeviceConnected)
            {
                // Each level is held until more than 1000 / frequency ms have passed. Frequency 2
                // switches after just over 500 ms, so one cycle through both levels takes about 1
                // s.
                if (stopWatch.ElapsedMilliseconds > (int)(1000 / arguments[2]))
                {
                    level = 1 - level;
                    SetSetpoint(levels[level]);
                    stopWatch.Restart();
                }
                else
                {
                    // The 10 ms sleep between checks keeps the worker from spinning, so the switch
                    // times are only as exact as that step.
                    System.Threading.Thread.Sleep(10);
                }
            }

            // Leaves the setpoint at 0 percent, whatever level was sent last.
            SetSetpoint(0);
        }

        /// <summary>
        /// Bytes 2 and 3 of the process output data hold the setpoint, big-endian.
        /// </summary>
        private void SetSetpoint(double percent)
        {
            // Bytes 0 and 1, holding the control word, are taken from the state machine's
            // InputData and sent unchanged. The state machine's own copy does not receive the
            // setpoint.
            var data = (_stateMachine.InputData?.Data ?? new byte[4]).ToArray();
            // Example: 50 percent / 0.00610352 rounds to 8192 (0x2000), and -25 percent to -4096
            // (0xF000). A short covers about -200 to +200 percent.
            var setpoint = (short)Math.Round(percent / SetpointScale);
            // High byte first: 0x2000 gives 0x20 then 0x00, and 0xF000 gives 0xF0 then 0x00.
            data[2] = (byte)(setpoint >> 8);
            data[3] = (byte)setpoint;
            // Written straight to the device, not through InputData, so setpoint changes raise no
            // IOLinkDataInputChanged.
            _ioLinkCommunicationService.WriteOutputData(data);
        }

        #endregion

        #region oscilloscope

        public void StartOscilloscope()
        {
            _ioLinkCommunicationService.StartOscilloscope(false);
        }

        public void StopOscilloscope()
        {
            _ioLinkCommunicationService.StopOscilloscope();
        }

        public bool IsOscilloscopeActive()
        {
            return _ioLinkCommunicationService.InOscilloscopeMode;
        }

        public int GetDeviceOscilloscopeSpeed()
        {
            return _ioLinkCommunicationService.GetDeviceOscilloscopeSpeed();
        }

        public int GetMeasurementPointDiagnoseA()
        {
            return GetMeasurementPoint(MeasurementPointAParameter);
        }

        public int GetMeasurementPointDiagnoseB()
        {
            return GetMeasurementPoint(MeasurementPointBParameter);
        }

        /// <summary>
        /// -1 in oscilloscope mode and when the device does not answer.
        /// </summary>
        private int GetMeasurementPoint(string parameterName)
        {
            // In oscilloscope mode the device is not asked at all.
            if (_ioLinkCommunicationService.InOscilloscopeMode)
            {
                return -1;
            }

            var response = SendCommand(parameterName);
            // The answer to a read is hex text; it is converted as an unsigned integer and cast to
            // int.
            return response == "NA" ? -1 : (int)_parameterValueConverterSet.ConvertRangeValue(response, IOLinkDataTypeEnum.UIntegerT);
        }

        /// <summary>
        /// Logs how many process data entries the master's data logging delivers per second.
        /// </summary>
        public void TestOscilloscopeDataSpeed()
        {
            // The rate the service measures, with 1000 passed as its argument, only goes to the
            // log.
            _log.Info("IO-Link data logging: {0} entries per second", _ioLinkCommunicationService.MeasureDataLoggingRate(1000));
        }

        #endregion

        #region events

        private void OnDataLoadingCompleted(object sender, EventArgs args)
        {
            // Ends the busy indicator started in Start, then re-raises the event with this facade
            // as sender.
            BusyIndicator.Stop();
            DataLoadingCompleted(this, args);
        }

        private void OnDataLoadingStarted(object sender, EventArgs args)
        {
            DataLoadingStarted(this, args);
        }

        private void OnElectronicTypeChanged(object sender, ElectronicTypeOptionsChangedEventArgs args)
        {
            ElectronicTypeOptionsChanged(this, args);
        }

        /// <summary>
        /// These events are not stored here: add and remove go straight to the service, so a
        /// handler receives whatever sender and arguments the service passes. The state machine's
        /// subscriptions from the constructor stay alongside them.
        /// </summary>
        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists
        {
            add { _ioLinkCommunicationService.ElectronicTypeDoesNotExists += value; }
            remove { _ioLinkCommunicationService.ElectronicTypeDoesNotExists -= value; }
        }

        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive
        {
            add { _ioLinkCommunicationService.ElectronicTypeIsNotActive += value; }
            remove { _ioLinkCommunicationService.ElectronicTypeIsNotActive -= value; }
        }

        public event EventHandler<ExceptionEventArgs> ExceptionOccured
        {
            add { _ioLinkCommunicationService.ExceptionOccured += value; }
            remove { _ioLinkCommunicationService.ExceptionOccured -= value; }
        }

        public event EventHandler<CheckSumEventArgs> CheckSumReceived
        {
            add { _ioLinkCommunicationService.CheckSumReceived += value; }
            remove { _ioLinkCommunicationService.CheckSumReceived -= value; }
        }

        public event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived
        {
            add { _ioLinkCommunicationService.ParameterSetCheckSumReceived += value; }
            remove { _ioLinkCommunicationService.ParameterSetCheckSumReceived -= value; }
        }

        public event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived
        {
            add { _ioLinkCommunicationService.RegelkreisValuesReceived += value; }
            remove { _ioLinkCommunicationService.RegelkreisValuesReceived -= value; }
        }

        #endregion
    }
}
