/*
 * Wraps a serial communication service that it builds itself with fixed port settings, and routes
 * that service's events to the shared state machine and to its own subscribers. Start hands the
 * service a connection parameter carrying GetElectronicType and GetElectronicTypeCommands as
 * callbacks, so the service can look up device types and commands in the database. Edits made in
 * the state machine come back through its SaveParameter event and go out via SendEditedParameter.
 * That method pulls statements from the database, may first write dependent default values, and
 * may reset P99 or Q99. All edit paths read and change _stateMachine.ParameterFile, so a parameter
 * file must be loaded before any of them is called. The signal generator keeps one lazily built
 * BackgroundWorker in _backgroundWorker, and each call to SignalGenerator either starts or cancels
 * it.
 */
using AutoMapper;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Entities;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Models;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using ParameterModel = GalraVia.Models.Wpf.Parameters.ParameterModel;


namespace GalraVia.Business.Wpf.Implementation
{
    /// <summary>
    /// Implements the serial side of the communication service on top of the business facade base,
    /// which supplies _unitOfWorkFactory and _mappingEngine.
    /// </summary>
    public class SerialCommunicationFacade : AbstractBusinessFacade, ISerialCommunicationService
    {
        private readonly ParameterService _parameterService;
        private readonly ParameterSetService _parameterSetService;
        private readonly CommandService _commandService;
        private readonly ElectronicTypeService _electronicTypeService;
        /// <summary>
        /// Created in the constructor rather than injected, so every facade instance owns its own
        /// serial service and port settings.
        /// </summary>
        private readonly ICommunicationService _serialCommunicationService;
        private readonly StateMachine _stateMachine;
        private readonly SettingsService _settingsService;
        private readonly DeviceModelService _deviceModelService;
        /// <summary>
        /// Built on the first SignalGenerator start and then reused, so its handlers are attached
        /// only once.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it with no subscribers does not
        /// throw a null reference.
        /// </summary>
        public event EventHandler<EventArgs> DataLoadingCompleted = delegate { };
        public event EventHandler<EventArgs> DataLoadingStarted = delegate { };
        public event EventHandler<ServiceFileEventArgs> ServiceFileReceived = delegate { };
        public event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged = delegate { };

        /// <summary>
        /// Two service contexts are passed in: applicationServiceContext goes to the base class,
        /// while serviceContext only supplies the user name given to the serial service.
        /// </summary>
        public SerialCommunicationFacade(IUnitOfWorkFactory transactionFactory,
            IApplicationServiceContext applicationServiceContext,
            IMapper mapper,
            ParameterService parameterService,
            CommandService commandService,
            ElectronicTypeService electronicTypeService,
            ParameterSetService parameterSetService,
            StateMachine stateMachine,
            SettingsService settingsService,
            DeviceModelService deviceModelService,
            IApplicationServiceContext serviceContext) :
            base(transactionFactory, applicationServiceContext, mapper)
        {
            _stateMachine = stateMachine;
            // The service may use either baud rate from the list, with 8 data bits, no parity and
            // one stop bit.
            _serialCommunicationService = new SerialCommunicationService(new SettingsModel()
            {
                ConfigBaudRates = new List<int>() { 9600, 115200 },
                ConfigDataBits = 8,
                ConfigParity = Parity.None,
                ConfigStopBits = StopBits.One,
            },
                serviceContext.UserName);

            // This facade and the state machine both subscribe to DataLoadingStarted,
            // DataLoadingCompleted and ElectronicTypeOptionsChanged, so each of these events
            // reaches both.
            _serialCommunicationService.DataLoadingStarted += OnDataLoadingStarted;
            _serialCommunicationService.DataLoadingCompleted += OnDataLoadingCompleted;
            _serialCommunicationService.ElectronicTypeOptionsChanged += OnElectronicTypeChanged;

            // Received data, progress and error events go straight to the state machine, which
            // keeps the current parameter file and device state.
            _serialCommunicationService.EditedParameterValuesReceived += _stateMachine.OnEditedParameterValuesReceived;
            _serialCommunicationService.ParameterValuesReceived += _stateMachine.OnParameterValuesReceived;
            _serialCommunicationService.StatusValuesUpdated += _stateMachine.OnStatusValuesUpdated;
            _serialCommunicationService.DataLoadingStarted += _stateMachine.OnDataLoadingStarted;
            _serialCommunicationService.DataLoadingCompleted += _stateMachine.OnDataLoadingCompleted;
            _serialCommunicationService.CalibrationDataReceived += _stateMachine.OnCalibrationDataReceived;
            _serialCommunicationService.MinMaxDataReceived += _stateMachine.OnMinMaxDataReceived;
            _serialCommunicationService.ProcessValueReceived += _stateMachine.OnProcessValueReceived;
            _serialCommunicationService.ParameterSetsChanged += _stateMachine.OnParameterSetsChanged;
            _serialCommunicationService.MessageOccoured += _stateMachine.OnMessageOccoured;
            _serialCommunicationService.ExceptionOccured += _stateMachine.OnExceptionOccured;
            _serialCommunicationService.CheckSumReceived += _stateMachine.OnCheckSumReceived;
            _serialCommunicationService.ParameterSetCheckSumReceived += _stateMachine.OnParameterSetCheckSumReceived;
            _serialCommunicationService.RegelkreisValuesReceived += _stateMachine.OnRegelkreisValuesReceived;
            _serialCommunicationService.ElectronicTypeDoesNotExists += _stateMachine.OnElectronicTypeDoesNotExists;
            _serialCommunicationService.ElectronicTypeIsNotActive += _stateMachine.OnElectronicTypeIsNotActive;
            _serialCommunicationService.ElectronicTypeOptionsChanged += _stateMachine.OnElectronicTypeOptionsChanged;
            _serialCommunicationService.ElectronicTypeFound += _stateMachine.OnElectronicTypeFound;
            _serialCommunicationService.OscilloscopeValuesReceived += _stateMachine.OnOscilloscopeValuesReceived;
            _serialCommunicationService.ParameterReadProgress += _stateMachine.UpdateParameterReadProgress;
            _serialCommunicationService.DeviceDisconnectedInOscilloscopeMode += _stateMachine.OnDeviceDisconnectedInOscilloscopeMode;
            _serialCommunicationService.OscilloscopeModeChanged += _stateMachine.OnOscilloscopeModeChanged;

            // Parameter edits in the state machine return here and are written to the device.
            _stateMachine.SaveParameter += OnSaveParameter;

            _parameterService = parameterService;
            _commandService = commandService;
            _parameterSetService = parameterSetService;
            _electronicTypeService = electronicTypeService;
            _settingsService = settingsService;
            _deviceModelService = deviceModelService;

        }

        public int GetDeviceOscilloscopeSpeed()
        {
            return _serialCommunicationService.GetDeviceOscilloscopeSpeed();
        }

        /// <summary>
        /// Ignores arguments that are not the Wpf ParameterModel, because the as cast yields null
        /// for them.
        /// </summary>
        private void OnSaveParameter(object sender, SaveParameterEventArgs e)
        {
            var parameter = e.ParameterModel as ParameterModel;

            // Several facades may listen to the same state machine, so only the one currently
            // chosen in CommunicationFacadeSwitcher writes the edit.
            if (parameter != null && CommunicationFacadeSwitcher.CommunicationFacade == this)
            {
                var measuringValue = new GalraVia.Hardware.Models.ParameterModel();
                measuringValue.Id = parameter.ID;
                // The device receives the value as the text form of DataValue.
                measuringValue.Value = parameter.DataValue.ToString();
                SendEditedParameter(measuringValue);
            }
        }

        public void SearchDevices()
        {
            // Only activated interfaces are passed on, in ascending Position order, and only by
            // name.
            var ndsInterfaces = _settingsService.Load().DeviceInterfaces
                .Where(x => x.Activated)
                .OrderBy(x => x.Position)
                .Select(x => x.Name)
                .ToList();

            _serialCommunicationService.SearchDevices(ndsInterfaces);
        }

        public void Start(string port, int baudRate, string vendorId, string deviceId)
        {
            // The busy indicator started here is stopped in OnDataLoadingCompleted when the
            // service reports that loading has finished.
            BusyIndicator.Start();

            // The two lookups are passed as delegates, so the service can query the database for a
            // type and version while it connects.
            var parameter = new SerialConnectionParameter()
            {
                Port = port,
                BaudRate = baudRate,
                GetElectronicTypeCommands = GetElectronicTypeCommands,
                GetElectronicType = GetElectronicType
            };

            _stateMachine.SetCurrentLoadingStep(Translation.Engine.TranslateString("LoadingParamters"));
            _serialCommunicationService.Start(parameter);
        }

        #region Dependency Injection
        /// <summary>
        /// Opens its own unit of work for each lookup and maps the entity inside the using block,
        /// so mapping finishes before the transaction is disposed.
        /// </summary>
        public GalraVia.Hardware.Interfaces.IElectronicType GetElectronicType(string type, string version)
        {
            using (var transaction = _unitOfWorkFactory.Create())
            {
                var electronicType = _electronicTypeService.GetElectronicType(transaction, type, version);
                return _mappingEngine.Map<ElectronicTypeModel>(electronicType);
            }
        }

        /// <summary>
        /// The dictionary is built while the unit of work is open and returned as it is. The false
        /// argument is passed through unchanged to the command service.
        /// </summary>
        private IDictionary<Shared.Enums.CommandType, Business.Hardware.Interfaces.ICommand> GetElectronicTypeCommands(string type, string version)
        {
            using (var transaction = _unitOfWorkFactory.Create())
            {
                return _commandService.GetElectronicTypeCommands(transaction, type, version, false);
            }
        }
        #endregion

        /// <summary>
        /// Same as the two-argument overload with isSettingDefault false, so the P99 and Q99 reset
        /// can apply.
        /// </summary>
        public void SendEditedParameter(GalraVia.Hardware.Interfaces.IParameter model)
        {
            SendEditedParameter(model, false);
        }

        /// <summary>
        /// Works in three phases. It applies dependent defaults and collects the edited parameter's
        /// statements, then checks the parameter's name against per-module lists, and finally
        /// chooses one of three ways to send.
        /// </summary>
        public void SendEditedParameter(GalraVia.Hardware.Interfaces.IParameter model, bool isSettingDefault)
        {
            var list = new List<Business.Hardware.Interfaces.IStatement>();
            var idList = new List<long>();

            Entities.Parameter parameter = null;

            using (var transaction = _unitOfWorkFactory.Create())
            {
                parameter = _parameterService.GetById(transaction, model.Id);

                // Defaults apply only when three things hold: the new value is one of the
                // parameter's valid string values, the file entry differs from the device, and
                // that entry is not at its module default.
                if (parameter.ParameterValidStringValues.Any(x => x.Value == model.Value) &&
                    _stateMachine.ParameterFile.Parameters.Any(x => x.ID == model.Id && x.HasDifferentValues && (x.ModuleDefaultValue == null || !x.ModuleDefaultValue.Equals(x.Value))))
                {
                    // For each default on the chosen valid value that has IsSetDefault set, the
                    // target parameter in the file is changed and its ID is collected for a later
                    // write.
                    foreach (var item in parameter.ParameterValidStringValues
                        .First(x => x.Value == model.Value)
                        .ParameterDefaults
                        .Where(x => x.IsSetDefault))
                    {
                        var parameterItem = _stateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.ID == item.ParameterId);
                        // The check matches the exact type, so only RangeParameterModel itself
                        // takes the range lookup. That lookup gives null when no range entry has
                        // the default value.
                        if (parameterItem.GetType() == typeof(RangeParameterModel))
                        {
                            parameterItem.Value = ((RangeParameterModel)parameterItem).Range.FirstOrDefault(x => x.Value == item.DefaultValue);
                        }
                        else
                        {
                            parameterItem.Value = item.DefaultValue;
                        }

                        idList.Add(parameterItem.ID);
                    }
                }

                // Statements are sent in ascending Order, mapped to hardware StatementModel
                // instances.
                foreach (var statement in parameter.ParameterStatements.OrderBy(x => x.Order))
                {
                    list.Add(_mappingEngine.Map<GalraVia.Hardware.Models.StatementModel>(statement));
                }
            }

            var isP5Found = false; var isP9Found = false; var isDefaultValue = false;

            // isDefaultValue is true when the file entry for the edited parameter still equals its
            // module default. This blocks the P99 and Q99 reset below.
            var valveModel = _stateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.ID == model.Id);
            if (valveModel.ModuleDefaultValue != null && valveModel.ModuleDefaultValue.Equals(valveModel.Value))
                isDefaultValue = true;

            using (var transaction = _unitOfWorkFactory.Create())
            {
                // The name lists decide whether the edit should reset P99, for isP5Found, or Q99,
                // for isP9Found. Module types not checked here leave both flags false.
                if (_stateMachine.ParameterFile.Module.ModuleType == ModuleType.Active)
                {
                    isP5Found = _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "E25", "IA", "IB", "P5", "P6" });
                }
                else if (_stateMachine.ParameterFile.Module.ModuleType == ModuleType.Proportional)
                {
                    isP5Found = _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "IA", "IB", "P5", "P6", "P9", "P10", "P13", "P14", "P16", "P17", "P18", "P19", "P20", "P21", "P23", "P24", "P26", "P27", "E2", "E25", "J2" });
                }
                else if (_stateMachine.ParameterFile.Module.ModuleType == ModuleType.ProportionalSimple)
                {
                    isP5Found = _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "IA", "P5", "P6" });
                    isP9Found = _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "IB", "Q5", "Q6" });
                    // E25 and N appear in both ProportionalSimple checks, so editing either one
                    // resets both P99 and Q99.
                    isP5Found = isP5Found || _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "E25", "N" });
                    isP9Found = isP9Found || _parameterService.ParameterHasOneOfNames(transaction, model.Id, new List<string> { "E25", "N" });
                }
            }

            var moduleTypes = new List<ModuleType> { ModuleType.Active, ModuleType.ProportionalSimple, ModuleType.Proportional };

            // When defaults were applied, the changed parameters are written first with
            // isSettingDefault true, which skips the P99 and Q99 reset in those nested calls. The
            // original edit is sent after them.
            if (idList.Count > 0)
            {
                SendParamterFilesToValve(idList, true);
                _serialCommunicationService.SendEditedParameter(model, list);
            }
            else if (moduleTypes.Contains(_stateMachine.ParameterFile.Module.ModuleType.GetValueOrDefault()) && !isSettingDefault && !isDefaultValue)
            {
                // Example: on an Active module, editing P5 to a value that is not the module
                // default, with no defaults applied, sets P99 to its 000 entry before P5 is sent.
                if (isP5Found)
                {
                    // P99 is found by name and changed only if it is a range string parameter and
                    // is not the parameter being edited.
                    var parameter2 = _stateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "P99");
                    if (parameter2 is RangeStringParameterModel && parameter2.ID != model.Id)
                    {
                        // An existing 000 entry is preferred. Otherwise the current value is
                        // cloned and renamed, so the parameter's real range entries stay
                        // unchanged.
                        var emptyRange = ((RangeStringParameterModel)parameter2).GetCompleteRange().FirstOrDefault(x => x.Value == "000");
                        if (emptyRange == null)
                        {
                            emptyRange = ((RangeStringParameterModel)parameter2).Value.Clone() as NamedValue<string>;
                            emptyRange.Name = "000";
                            emptyRange.Value = "000";
                        }
                        ((RangeStringParameterModel)parameter2).Value = emptyRange;
                    }
                }

                if (isP9Found)
                {
                    var parameter2 = _stateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "Q99");
                    if (parameter2 is RangeStringParameterModel && parameter2.ID != model.Id)
                    {
                        var emptyRange = ((RangeStringParameterModel)parameter2).GetCompleteRange().FirstOrDefault(x => x.Value == "000");
                        if (emptyRange == null)
                        {
                            emptyRange = ((RangeStringParameterModel)parameter2).Value.Clone() as NamedValue<string>;
                            emptyRange.Name = "000";
                            emptyRange.Value = "000";
                        }
                        ((RangeStringParameterModel)parameter2).Value = emptyRange;
                    }
                }

                using (var transaction = _unitOfWorkFactory.Create())
                {
                    // The statements are read again in a new unit of work, and the list is cleared
                    // first so they are not sent twice.
                    parameter = _parameterService.GetById(transaction, model.Id);
                    list.Clear();
                    foreach (var statement in parameter.ParameterStatements.OrderBy(x => x.Order))
                    {
                        list.Add(_mappingEngine.Map<StatementModel>(statement));
                    }

                    _serialCommunicationService.SendEditedParameter(model, list);
                }
            }
            else
            {
                // This branch covers no applied defaults together with a module type outside the
                // list, a default-setting call, or a value already at its default. It sends the
                // statements collected in the first phase.
                _serialCommunicationService.SendEditedParameter(model, list);

            }
        }

        public void ResetVentil()
        {
            // Resets the device through the service's factory-settings command.
            _serialCommunicationService.LoadFactorySettings();
        }

        public string SendCommand(string command)
        {
            // The service call returns a task, and Task.Run unwraps it, so the wait covers the
            // whole exchange with the device.
            var response = Task.Run(() =>
            {
                return _serialCommunicationService.SendCommand(command);
            });

            // After 5000 ms the method returns NA without cancelling the command, which keeps
            // running. A faulted command makes Wait or Result throw an AggregateException.
            if (response.Wait(5000))
            {
                return response.Result;
            }

            return "NA";
        }

        private void OnDataLoadingCompleted(object sender, EventArgs args)
        {
            // Stops the indicator started in Start, then raises the event again with this facade
            // as the sender.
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
        /// This event and the ones below attach handlers directly to the inner service. Subscribers
        /// therefore get whatever sender the service passes, not this facade.
        /// </summary>
        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists
        {
            add
            {
                _serialCommunicationService.ElectronicTypeDoesNotExists += value;
            }
            remove
            {
                _serialCommunicationService.ElectronicTypeDoesNotExists -= value;
            }
        }

        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive
        {
            add
            {
                _serialCommunicationService.ElectronicTypeIsNotActive += value;
            }
            remove
            {
                _serialCommunicationService.ElectronicTypeIsNotActive -= value;
            }
        }

        public event EventHandler<Hardware.BusinessServices.ServiceEvents.ExceptionEventArgs> ExceptionOccured
        {
            add
            {
                _serialCommunicationService.ExceptionOccured += value;
            }
            remove
            {
                _serialCommunicationService.ExceptionOccured -= value;
            }
        }

        public event EventHandler<CheckSumEventArgs> CheckSumReceived
        {
            add
            {
                _serialCommunicationService.CheckSumReceived += value;
            }
            remove
            {
                _serialCommunicationService.CheckSumReceived -= value;
            }
        }

        public event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived
        {
            add
            {
                _serialCommunicationService.ParameterSetCheckSumReceived += value;
            }
            remove
            {
                _serialCommunicationService.ParameterSetCheckSumReceived -= value;
            }
        }

        public event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived
        {
            add
            {
                _serialCommunicationService.RegelkreisValuesReceived += value;
            }
            remove
            {
                _serialCommunicationService.RegelkreisValuesReceived -= value;
            }
        }

        public void ErrorAcknowledgment()
        {
            _serialCommunicationService.ErrorAcknowledgment();
        }

        public void Disconnect()
        {
            _serialCommunicationService.Disconnect();
        }

        /// <summary>
        /// Writes every parameter in the file that differs from the device and has a DataValue.
        /// Each write goes through SendEditedParameter, so defaults and the P99 and Q99 reset can
        /// cascade.
        /// </summary>
        public void SendParamterFilesToValve()
        {
            var isDSettingFound = false;
            foreach (var item in _stateMachine.ParameterFile.Parameters)
            {
                if (item.HasDifferentValues && item.DataValue != null)
                {
                    // Any sent parameter whose name starts with D makes the method send D10=1
                    // once, after all writes.
                    if (item.Name.StartsWith("D"))
                    {
                        isDSettingFound = true;
                    }

                    var measuringValue = new GalraVia.Hardware.Models.ParameterModel();
                    measuringValue.Id = item.ID;
                    measuringValue.Value = item.DataValue.ToString();
                    SendEditedParameter(measuringValue);

                    // Marks the item as loaded with its current value, so it no longer counts as
                    // unsaved.
                    item.LoadedValue = item.Value;
                    _stateMachine.ParameterFile.HasSaveToValve = true;
                }
            }

            if (isDSettingFound)
            {
                _serialCommunicationService.SendCommand("D10=1");
            }

            // HasSaveToValve stays true only when the electronic type supports a separate save
            // step, which SaveParamterToValve performs.
            if (!_stateMachine.ElectronicType.HasSaveParameter)
            {
                _stateMachine.ParameterFile.HasSaveToValve = false;
            }
        }

        public void SendParamterFilesToValve(IList<long> ids)
        {
            SendParamterFilesToValve(ids, false);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one sends only the listed IDs and does not skip
        /// a null DataValue. A null DataValue is sent as a null string.
        /// </summary>
        public void SendParamterFilesToValve(IList<long> ids, bool isSettingDefault)
        {
            var isDSettingFound = false;
            foreach (var item in _stateMachine.ParameterFile.Parameters.Where(x => ids.Contains(x.ID)))
            {
                if (item.HasDifferentValues)
                {
                    if (item.Name.StartsWith("D"))
                    {
                        isDSettingFound = true;
                    }

                    var measuringValue = new GalraVia.Hardware.Models.ParameterModel();
                    measuringValue.Id = item.ID;
                    measuringValue.Value = item.DataValue?.ToString();
                    // isSettingDefault is passed down, so a nested write skips the P99 and Q99
                    // reset when called from SendEditedParameter.
                    SendEditedParameter(measuringValue, isSettingDefault);

                    item.LoadedValue = item.Value;
                    _stateMachine.ParameterFile.HasSaveToValve = true;
                }
            }

            if (isDSettingFound)
            {
                _serialCommunicationService.SendCommand("D10=1");
            }

            if (!_stateMachine.ElectronicType.HasSaveParameter)
            {
                _stateMachine.ParameterFile.HasSaveToValve = false;
            }
        }

        /// <summary>
        /// The save command is sent only if the type supports it, but the pending-save flag is
        /// cleared either way.
        /// </summary>
        public void SaveParamterToValve()
        {
            if (_stateMachine.ElectronicType.HasSaveParameter)
            {
                _serialCommunicationService.SaveParameter();
            }
            _stateMachine.ParameterFile.HasSaveToValve = false;
        }

        public void RefreshProcessValues()
        {
            _serialCommunicationService.RefreshProcessValues();
        }

        public void StartOscilloscope()
        {
            var isSensorValue = false;

            // The null-conditional chain makes a missing parameter file or module count as no
            // match, so isSensorValue stays false.
            if (_stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.ProportionalRegulator ||
                       _stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.Proportional ||
                       _stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.Active ||
                       _stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.PWM ||
                       _stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.ProportionalSimple ||
                       _stateMachine?.ParameterFile?.Module?.ModuleType == ModuleType.Combined)
            {
                isSensorValue = true;
            }

            _serialCommunicationService.StartOscilloscope(isSensorValue);

        }

        public void StopOscilloscope()
        {
            _serialCommunicationService.StopOscilloscope();
        }

        /// <summary>
        /// Returns -1 while the oscilloscope runs or when the u2 reply is not an integer, which
        /// includes the NA timeout reply. A device reply of -1 looks the same as a failure.
        /// </summary>
        public int GetMeasurementPointDiagnoseA()
        {
            int response = 0;

            if (_serialCommunicationService.InOscilloscopeMode || !int.TryParse(SendCommand("u2"), out response))
            {
                return -1;
            }

            return response;
        }

        /// <summary>
        /// Works like diagnose point A, but with the u3 command.
        /// </summary>
        public int GetMeasurementPointDiagnoseB()
        {
            int response = 0;

            if (_serialCommunicationService.InOscilloscopeMode || !int.TryParse(SendCommand("u3"), out response))
            {
                return -1;
            }

            return response;
        }

        public bool IsOscilloscopeActive()
        {
            return _serialCommunicationService.InOscilloscopeMode;
        }

        /// <summary>
        /// Acts only while a device is connected. A call while the worker runs cancels it, and a
        /// call while it is idle starts it, so repeated calls toggle the generator.
        /// </summary>
        public void SignalGenerator(double amplitude, double offset, double frequency, bool invert)
        {
            if (_stateMachine.IsDeviceConnected)
            {
                if (_backgroundWorker != null && _backgroundWorker.IsBusy)
                {
                    _backgroundWorker.CancelAsync();
                }
                else
                {
                    if (_backgroundWorker == null)
                    {
                        // DoWork handlers run in the order they were added, so the state machine's
                        // running handler runs before DoSignalGeneration on the worker thread.
                        _backgroundWorker = new BackgroundWorker();
                        _backgroundWorker.DoWork += _stateMachine.OnSignalGeneratorRunning;
                        _backgroundWorker.RunWorkerCompleted += _stateMachine.OnSignalGeneratorCompleted;
                        _backgroundWorker.WorkerReportsProgress = false;
                        _backgroundWorker.DoWork += DoSignalGeneration;
                        _backgroundWorker.WorkerSupportsCancellation = true;
                    }

                    // The arguments are boxed in this order, and DoSignalGeneration reads them
                    // back by index.
                    _backgroundWorker.RunWorkerAsync(new object[] { amplitude, offset, frequency, invert });
                }
            }
        }

        private void DoSignalGeneration(object sender, DoWorkEventArgs e)
        {
            // Each element must be a boxed double, or a bool for invert. A boxed int would make
            // these casts throw.
            double amplitude = (double)((object[])e.Argument)[0];
            double offset = (double)((object[])e.Argument)[1];
            double frequency = (double)((object[])e.Argument)[2];
            bool invert = (bool)((object[])e.Argument)[3];

            // Example: amplitude 2 and offset 0.5 give valueA = round(150) = 150 and valueB =
            // round(50) * -1 = -50. Invert turns these into -150 and 50. Math.Round uses
            // round-half-to-even.
            var valueA = Math.Round((amplitude / 2 + offset) * 100);
            var valueB = Math.Round((amplitude / 2 - offset) * 100) * -1;

            if (invert)
            {
                valueA *= -1;
                valueB *= -1;
            }

            var isFirst = true;
            var stopWatch = new Stopwatch();
            stopWatch.Start();
            // The signal alternates between the two levels, starting with valueA. When both levels
            // are equal, as with amplitude 0, the output stays constant.
            var value = valueA;
            do
            {
                // The half-period in milliseconds is 500 / frequency, truncated to int; 2 Hz
                // toggles about every 250 ms. The first level is sent at once without waiting. A
                // frequency of zero or below makes the cast of an infinite or negative value
                // meaningless, so callers must pass a positive frequency.
                if (isFirst || stopWatch.ElapsedMilliseconds > (int)(500 / frequency))
                {
                    // Each send is awaited before the stopwatch restarts, so the time of each
                    // write adds to the half-period.
                    _serialCommunicationService.SendCommand("U4=" + value.ToString()).Wait();

                    if (value == valueA)
                    {
                        value = valueB;
                    }
                    else
                    {
                        value = valueA;
                    }

                    isFirst = false;
                    stopWatch.Restart();
                }
                else
                {
                    // Polls every 10 ms, so each switch can come up to about 10 ms after the
                    // half-period ends.
                    System.Threading.Thread.Sleep(10);
                }

            } while (!_backgroundWorker.CancellationPending && _stateMachine.IsDeviceConnected);

            // When the worker is cancelled or the device disconnects, the output is set back to 0.
            // This last send is not awaited.
            _serialCommunicationService.SendCommand("U4=" + 0.ToString());
        }

        public void Enable()
        {
            _serialCommunicationService.EnableValve();
        }

        public void Disable()
        {
            _serialCommunicationService.DisableValve();
        }

        public async Task ReadAllParametersAsync()
        {
            // Sets the loading-step text before reading starts, so progress shows under that step.
            _stateMachine.SetCurrentLoadingStep(Translation.Engine.TranslateString("LoadingParamters"));
            // Subscribed once, however often all parameters are read.
            _serialCommunicationService.DataLoadingCompleted -= _stateMachine.DataLoadingCompleted;
            _serialCommunicationService.DataLoadingCompleted += _stateMachine.DataLoadingCompleted;
            await _serialCommunicationService.ReadAllParametersAsync();
        }

        public void ReadAllParametersInCustomerArea()
        {
            // Returns without reading anything when no customer area is selected.
            if (!_stateMachine.CustomerAreaId.HasValue)
                return;

            // Reads parameters by name, choosing those whose CustomerAreaIds contain the current
            // area.
            var parameterNames = _stateMachine.ParameterFile.Parameters.Where(x => x.CustomerAreaIds.Contains(_stateMachine.CustomerAreaId.Value)).Select(x => x.Name).ToList();

            _serialCommunicationService.ReadAllParametersInList(parameterNames);
        }

        public string GetParameterValue(ParameterModel parameterModel)
        {
            // Returns null when the parameter has no DataValue.
            return parameterModel.DataValue?.ToString();
        }

        /// <summary>
        /// Sends the raw value through SendEditedParameter, so dependent defaults and the P99 and
        /// Q99 reset still apply. When loadValueAfterWrtie is true, the model is then marked as
        /// loaded with its current Value.
        /// </summary>
        public void SendParameterToValve(ParameterModel parameterModel, string value, bool loadValueAfterWrtie)
        {
            var measuringValue = new GalraVia.Hardware.Models.ParameterModel();
            measuringValue.Id = parameterModel.ID;
            measuringValue.Value = value;

            SendEditedParameter(measuringValue);

            if (loadValueAfterWrtie)
            {
                parameterModel.LoadedValue = parameterModel.Value;
            }
        }
    }
}
