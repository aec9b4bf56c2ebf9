/*
 * Drives a device over serial ports. It probes the configured ports and baud rates until a device
 * answers, identifies its type and version, loads that type's command set and reads its data, then
 * polls the device on a timer and runs user actions against it. Every exchange goes through
 * SendAsync: it queues statements, SendFromStack writes them, and ReadInputBuffer and
 * TryAddToDictionary parse the replies into the shared _receivedAnswers map, from which most
 * events are raised. RunOperation runs one operation at a time behind one semaphore and SendAsync
 * sends one batch at a time behind another. An error inside an operation resets the connection and
 * restarts the search. Ports, rates, selected indices and answers are static, and Start supplies
 * the lookups SetElectronicType needs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using NLog;
using GalraVia.Business.Hardware;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.Exceptions;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Hardware.Enum;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.BusinessServices;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class SerialCommunicationService : ICommunicationService
    {
        #region constants

        /// <summary>
        /// Key under which TryAddToDictionary files a reply item it cannot split into a key and a
        /// value, so the raw text still reaches the caller's dictionary.
        /// </summary>
        private const string UNREADABLE_MESSAGE = "UNREADABLE";
        private const string OSCILLOSCOPE_MESSAGE = "Oscilloscope";

        #endregion

        #region private classes variables

        /// <summary>
        /// Static one-slot gate that RunOperation holds for a whole device operation, so a timer
        /// poll, a search probe and a user action never interleave; Disconnect takes it only if it
        /// is free at that instant. Being static, it is shared by every instance of the service, as
        /// are the other static fields here.
        /// </summary>
        private static System.Threading.SemaphoreSlim _operationSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static one-slot gate held by SendAsync from enqueueing until SendFromStack returns, so
        /// two batches never mix on the shared command queue.
        /// </summary>
        private static SemaphoreSlim _writeSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// One-shot timer (AutoReset is false) that fires OnLifeCycleElapsed once per start;
        /// RunOperation starts it again after each operation. InitializeTimer replaces this
        /// instance whenever the device type or the port list changes.
        /// </summary>
        private static System.Timers.Timer _lifeCycle;
        private static List<SerialPort> _portList = new List<SerialPort>();
        private static List<int> _configBaudRates = new List<int>();
        /// <summary>
        /// Every key and value parsed from any reply since the last ReStart or Refresh; a later
        /// reply overwrites an earlier one with the same key. Connection state, device identity and
        /// most events read this map, not the dictionary that a single send returns.
        /// </summary>
        private static Dictionary<string, string> _receivedAnswers = new Dictionary<string, string>();
        /// <summary>
        /// Cursors into _portList and _configBaudRates. FindIndex sets them to -1 when a named port
        /// or rate is not in the list; GetCurrentPort then returns null or skips the baud change.
        /// </summary>
        private static int _selectedPortIndex = 0;
        private static int _selectedBaudRateIndex = 0;
        /// <summary>
        /// True while the baud rate is being switched around oscilloscope mode; SendFromStack then
        /// discards the input buffer instead of waiting for a reply.
        /// </summary>
        private static bool _isSwitchingBaudRate = false;
        /// <summary>
        /// Statement most recently dequeued by SendFromStack. After the send loop it decides the
        /// expected-result check and the oscilloscope mode switch, and TryAddToDictionary and
        /// ReadInputBuffer use its command text as a key.
        /// </summary>
        private IStatement _lastCommand;
        private ISettings _settings;
        private IElectronicType _electronicType;
        /// <summary>
        /// Lookups set by Start: the command set and the type description for a type and version
        /// read from the device.
        /// </summary>
        private Func<string, string, IDictionary<CommandType, ICommand>> _getElectronicTypeCommands;
        private Func<string, string, IElectronicType> _getElectronicType;
        private IDictionary<CommandType, ICommand> _loadedCommands;
        /// <summary>
        /// Queue length at the start of the current SendAsync; it is the base of the percentage in
        /// UpdateParameterProgress.
        /// </summary>
        private int _totalParameterCount;
        /// <summary>
        /// Last status published, compared in RaiseConnectionStateChanged so that repeats are
        /// skipped.
        /// </summary>
        private StatusValuesChangedEventArgs previousStatusValuesChangedEventArgs = new StatusValuesChangedEventArgs();
        private Queue<IStatement> _commandQueue = new Queue<IStatement>();
        /// <summary>
        /// Raw text of the last reply read outside oscilloscope mode, kept as received before
        /// parsing.
        /// </summary>
        private string lastRawBuffer = "";
        private Logger _logger;
        private static object _locker = new object();
        /// <summary>
        /// Set by Disconnect and cleared only by Start. While it is true, SendFromStack returns an
        /// empty result instead of throwing, Refresh does not call Disconnect again, and timer
        /// ticks end without polling.
        /// </summary>
        private static bool _disconnectDevices;
        /// <summary>
        /// True while a search session is active. FindDevice returns at once and SearchDeviceAsync
        /// stops retrying when it is false; Disconnect clears it.
        /// </summary>
        private static bool _run { get; set; }
        /// <summary>
        /// Set during SetBaudRateAndReconnect, so a timer tick that fires meanwhile returns without
        /// touching the port.
        /// </summary>
        private static bool _isReconnectingToDevice;
        /// <summary>
        /// Time the oscilloscope signal command was last sent. MinValue makes the next oscilloscope
        /// tick send it at once; MaxValue, set while the high baud rate is active, makes every tick
        /// only read.
        /// </summary>
        private static DateTime _lastF8Sending = DateTime.MinValue;
        /// <summary>
        /// UpdateParameterProgress raises ParameterReadProgress only while this is true; the
        /// parameter reads set it around their sends.
        /// </summary>
        private bool _reportProgress;
        /// <summary>
        /// Chosen by StartOscilloscope: whether entering and leaving oscilloscope mode also
        /// switches the port's baud rate.
        /// </summary>
        private bool _changeBaudRateOnOsci;
        /// <summary>
        /// Speed read from the loaded command set when oscilloscope mode starts, and passed on with
        /// each mode change.
        /// </summary>
        private int _osciSpeed;
        private bool _inOscilloscopeMode;
        public event EventHandler<IntValueEventArgs> ParameterReadProgress;

        #endregion

        #region public interface methods

        /// <summary>
        /// Returns null when no command set is loaded yet, that is before SetElectronicType
        /// succeeds, or when the loaded set lacks this type.
        /// </summary>
        public ICommand GetCommand(CommandType commandType)
        {
            if (_loadedCommands != null && _loadedCommands.ContainsKey(commandType))
            {
                return _loadedCommands[commandType];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Builds a one-statement command from a hex code; any text not starting with "0x" gives
        /// null. For "0xF7", SendFromStack later writes the statement as the single byte 0xF7.
        /// </summary>
        public ICommand GetCommand(string hexCodeCommand)
        {
            CommandModel command = null;
            if (hexCodeCommand.StartsWith("0x"))
            {
                StatementModel statement = new StatementModel(hexCodeCommand, true, null);

                command = new CommandModel()
                {
                    Statements = new List<IStatement>() { statement }
                };
            }

            return command;
        }

        /// <summary>
        /// Delegates to the lookup supplied by Start.
        /// </summary>
        public IElectronicType GetElectronicType(string type, string version)
        {
            return this._getElectronicType(type, version);
        }

        #endregion

        #region public interface events

        /// <summary>
        /// Each event here except ParameterErrorsReceived starts with an empty handler, so the
        /// Raise methods invoke them without a null check.
        /// </summary>
        public event EventHandler<ParameterValuesEventArgs> EditedParameterValuesReceived = (s, e) => { };

        public event EventHandler<ParameterValuesEventArgs> ParameterValuesReceived = (s, e) => { };

        public event EventHandler<StatusValuesChangedEventArgs> StatusValuesUpdated = (s, e) => { };

        public event EventHandler<EventArgs> DataLoadingStarted = (s, e) => { };

        public event EventHandler<DataLoadingCompleteEventArgs> DataLoadingCompleted = (s, e) => { };

        public event EventHandler<CalibrationEventArgs> CalibrationDataReceived = (s, e) => { };

        public event EventHandler<MinMaxEventArgs> MinMaxDataReceived = (s, e) => { };

        public event EventHandler<ProcessValuesEventArgs> ProcessValueReceived = (s, e) => { };

        public event EventHandler<ParameterSetEventArgs> ParameterSetsChanged = (s, e) => { };

        public event EventHandler<MessageEventArgs> MessageOccoured = (s, e) => { };

        public event EventHandler<ExceptionEventArgs> ExceptionOccured = (s, e) => { };

        public event EventHandler<CheckSumEventArgs> CheckSumReceived = (s, e) => { };

        public event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived = (s, e) => { };

        public event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived = (s, e) => { };

        public event EventHandler<ParameterErrorsEventArgs> ParameterErrorsReceived;

        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists = (s, e) => { };

        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive = (s, e) => { };

        public event EventHandler<ElectronicTypeEventArgs> ElectronicTypeFound = (s, e) => { };

        public event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged = (s, e) => { };

        public event EventHandler<OscilloscopeValuesEventArgs> OscilloscopeValuesReceived = (s, e) => { };

        public event EventHandler<OsciModeChangedTypeEventArgs> OscilloscopeModeChanged = (s, e) => { };

        public event EventHandler<EventArgs> DeviceDisconnectedInOscilloscopeMode = (s, e) => { };

        public event EventHandler<WriteErrorEventArgs> ErrorOccured = (s, e) => { };

        /// <summary>
        /// The timer is built before any device type is known, so its first interval is the 1000 ms
        /// default.
        /// </summary>
        public SerialCommunicationService(ISettings settings, string userName)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _settings = settings;
            this._userName = userName;
            InitializeTimer();
        }

        /// <summary>
        /// Written into every debug log line of sent and received text.
        /// </summary>
        private string _userName = string.Empty;

        /// <summary>
        /// The interval comes from the loaded device type, or is 1000 ms without one.
        /// SetElectronicType and Refresh call this again, and each call replaces the static timer
        /// together with its handler wiring.
        /// </summary>
        private void InitializeTimer()
        {
            _lifeCycle = new System.Timers.Timer(this._electronicType?.LifeCycleInterval ?? 1000);
            _lifeCycle.Elapsed += OnLifeCycleElapsed;
            _lifeCycle.AutoReset = false;
        }

        /// <summary>
        /// Returns without waiting. The reads run outside RunOperation, and their results arrive
        /// through ParameterValuesReceived and DataLoadingCompleted.
        /// </summary>
        public void ReadAllParametersInList(List<string> parameterIdList)
        {
            GetParameterValuesInListAsync(parameterIdList);
        }

        private async Task GetParameterValuesInListAsync(List<string> parameterIdList)
        {
            RaiseMessageOccurred(true, "GetParameterValues");

            // Each id becomes its own command holding one statement with an empty value; for ids
            // "a" and "b", two commands are queued in that order.
            var commands = parameterIdList.Select(x => new CommandModel()
            {
                Statements = new List<StatementModel>()
                    {
                        new StatementModel(x, true,"")
                    }
            });

            var receivedCodes = await SendAsync(commands);
            RaiseMessageOccurred(true, "ParameterValuesReceived");
            // The event gets the dictionary this send returned, not the shared answer map.
            RaiseParameterValuesReceived(receivedCodes);

            RaiseMessageOccurred(true, "DataLoadingCompleted");
            DataLoadingCompleted(this, new DataLoadingCompleteEventArgs(_electronicType, false));
        }

        /// <summary>
        /// Runs one device operation at a time behind _operationSemaphore, with the life-cycle poll
        /// stopped. On a timeout or any other error, the connection is torn down and the search
        /// starts again from the current port. continueLifeCycle=false leaves polling stopped
        /// afterwards, as used by the min/max and calibration modes; so does an operation that
        /// leaves no device type set, such as a failed probe of the search.
        /// </summary>
        private async Task RunOperation(Func<Task> operation, bool continueLifeCycle = true)
        {
            await _operationSemaphore.WaitAsync();
            try
            {
                _lifeCycle.Stop();
                await operation();

                if (continueLifeCycle && _electronicType != null)
                {
                    _lifeCycle.Start();
                }
            }
            catch (ResponseTimeoutException)
            {
                // A timeout is not reported as an exception; it only restarts the search.
                ReStartAndFindDevice();
            }
            catch (Exception ex)
            {
                RaiseExceptionOccured(ex);
                ReStartAndFindDevice();
            }
            finally
            {
                _operationSemaphore.Release();
            }
        }

        private async Task FindDevice(string port, int baudRate)
        {
            // Each probe runs as one operation, so life-cycle polls and user actions wait until
            // identification and the initial load are done.
            await RunOperation(async () =>
            {
                if (_run == false)
                {
                    return;
                }

                var found = await SearchDeviceAsync(port, baudRate);

                if (found)
                {
                    found = await GetVersionAsync();
                }

                // On failure the state is reset and the next probe starts without being awaited.
                // It queues on the operation semaphore and begins only after this operation
                // releases it. ReStart clears the device type, so RunOperation does not restart
                // polling in between.
                if (!found)
                {
                    ReStart(true);
                    FindDevice(port, baudRate);
                }
                else
                {
                    // A device that answers but whose type is unknown or inactive is skipped with
                    // ReStart(true, true), which moves to the next port rather than the next baud
                    // rate.
                    if (!SetElectronicType())
                    {
                        ReStart(true, true);
                        FindDevice(port, baudRate);
                    }
                    else
                    {
                        // The initial load runs in a fixed order: calibration, process values,
                        // checksum, min/max, then parameters. The min/max read uses the device
                        // type without a null check, so it must come after SetElectronicType.
                        RaiseDataLoadingStarted();
                        await GetCalibrationAsync();
                        await GetProcessValuesAsync();
                        await GetCheckSumAsync();
                        await GetMinMaxValuesAsync();
                        await GetParameterValuesAsync();
                        RaiseConnectionStateChanged(false);
                        RaiseMessageOccurred(true, "DataLoadingCompleted");
                        RaiseDataLoadingCompleted();
                    }
                }
            });
        }

        /// <summary>
        /// Closes the ports at once, also under a running operation or send, which then ends on the
        /// closed port; Disconnect is called from inside both, so it does not wait for them. It
        /// releases only the semaphores it took, so no second operation starts beside a running one.
        /// </summary>
        public void Disconnect()
        {
            _disconnectDevices = true;
            var hasOperation = _operationSemaphore.Wait(0);
            var hasWrite = _writeSemaphore.Wait(0);

            _lifeCycle.Stop();
            _inOscilloscopeMode = false;
            _run = false;
            try
            {
                foreach (var port in _portList)
                {
                    // Each port is closed in its own try, so a failure on one still lets the rest
                    // close; the errors are dropped. Disposed ports stay in _portList until
                    // Refresh replaces the list.
                    try
                    {
                        if (port.IsOpen)
                        {
                            port.Close();
                        }

                        port.Dispose();
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                if (hasWrite)
                {
                    _writeSemaphore.Release();
                }

                if (hasOperation)
                {
                    _operationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Probes the current port and baud rate with the test message until a reply yields key "M"
        /// or a failure ends the attempt. A given port or rate first sets the matching index. With
        /// restart true and _run set, a port error calls ReStart(true, true) and a timeout calls
        /// ReStart(true), and then the loop tries again; otherwise both return false. A reply
        /// without "M" returns false at once.
        /// </summary>
        private async Task<bool> SearchDeviceAsync(string port = null, int? baudRate = null, bool restart = true)
        {
            bool found;

            while (true)
            {
                try
                {
                    if (baudRate != null)
                    {
                        _selectedBaudRateIndex = _configBaudRates.FindIndex(x => x == baudRate);
                    }

                    if (port != null)
                    {
                        _selectedPortIndex = _portList.FindIndex(x => x.PortName == port);
                    }

                    // Polls every 500 ms, rebuilding the port list from settings each time, until
                    // at least one port exists.
                    while (_portList.Count == 0)
                    {
                        await Task.Delay(500);
                        Refresh();
                    }

                    // The test reply is judged from the shared answer map, not from this send's
                    // result. "M" must therefore be removed from the map before a probe, as
                    // InternalSearchDevices does through RemoveValveInfo.
                    await SendAsync(CommandModel.TestMessage);

                    if (_receivedAnswers.ContainsKey("M"))
                    {
                        RaiseMessageOccurred(true, "TypeReceived", _receivedAnswers["M"]);
                    }
                    else
                    {
                        RaiseMessageOccurred(true, "NoValidAnswerReceived");
                        return false;
                    }

                    found = true;
                    break;
                }
                catch (PortConnectionException)
                {
                    // Falls back to "?" when no current port can be read, so the message is still
                    // raised.
                    string portName = "?";

                    try
                    {
                        portName = GetCurrentPort(false).PortName;
                    }
                    catch
                    {
                    }

                    RaiseMessageOccurred(true, "PortBlocked", portName);

                    if (restart && _run)
                    {
                        ReStart(true, true);
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (ResponseTimeoutException)
                {
                    // skip this port

                    if (restart && _run)
                    {
                        ReStart(true);
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }

                break;
            }

            return found;
        }

        /// <summary>
        /// Succeeds only when key "V" is in the shared answer map after the version request; its
        /// value is passed along with the message.
        /// </summary>
        private async Task<bool> GetVersionAsync()
        {
            RaiseMessageOccurred(true, "GetVersion");

            await SendAsync(GalraVia.Hardware.Models.CommandModel.VersionMessage);

            if (_receivedAnswers.ContainsKey("V"))
            {
                RaiseMessageOccurred(true, "VersionReceived", _receivedAnswers["V"]);
            }
            else
            {
                RaiseMessageOccurred(true, "VersionNotReceived");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks "M1" and "M2" separately, raising a message for each, and returns true only when
        /// both are in the shared map.
        /// </summary>
        private async Task<bool> GetValveInfoAsync()
        {
            RaiseMessageOccurred(true, "GetValveInfo");

            await SendAsync(GalraVia.Hardware.Models.CommandModel.ValveInfoMessage);

            bool returnvalue = true;

            if (_receivedAnswers.ContainsKey("M1"))
            {
                RaiseMessageOccurred(true, "DeviceDescriptionReceived", _receivedAnswers["M1"]);
            }
            else
            {
                RaiseMessageOccurred(true, "DeviceDescriptionNotReceived");
                returnvalue = false;
            }

            if (_receivedAnswers.ContainsKey("M2"))
            {
                RaiseMessageOccurred(true, "SerialNumberReceived", _receivedAnswers["M2"]);
            }
            else
            {
                RaiseMessageOccurred(true, "SerialNumberNotReceived");
                returnvalue = false;
            }

            return returnvalue;
        }

        /// <summary>
        /// Splits "name=value" at every '=' and rejoins the tail without separators, so "abc=1=2"
        /// sends parameter "abc" with value "12". Text without '=' sends no value. The answer is
        /// looked up in the shared map by the parameter name, giving "NA" when it is absent, which
        /// includes a failed operation.
        /// </summary>
        public async Task<string> SendCommand(string command)
        {
            var splittedCommand = command.Split('=');
            string parameter = splittedCommand[0];
            string value = null;

            if (splittedCommand.Count() > 1)
            {
                value = string.Join(string.Empty, splittedCommand.Skip(1));
            }

            await RunOperation(async () =>
            {
                var model = new StatementModel(parameter, true, value);
                await SendAsync(new List<IStatement> { model });
            });

            if (_receivedAnswers.ContainsKey(parameter))
            {
                return _receivedAnswers[parameter];
            }

            return "NA";
        }

        /// <summary>
        /// TryGetValue gives "-" for a missing key, so a probe without M or V asks the lookup for
        /// "-". On success the type and its command set are stored, the timer is rebuilt with the
        /// type's interval and the option flags are published. On failure nothing is stored and the
        /// caller restarts the search.
        /// </summary>
        private bool SetElectronicType()
        {
            string type = this.TryGetValue("M");
            string version = this.TryGetValue("V");

            var electronicType = GetElectronicType(type, version);

            if (electronicType == null)
            {
                type = _receivedAnswers["M"];
                version = _receivedAnswers["V"];
                RaiseElectronicTypeDoesNotExists(type, version);
                return false;
            }

            if (!electronicType.IsActive)
            {
                type = _receivedAnswers["M"];
                version = _receivedAnswers["V"];
                RaiseElectronicTypeIsNotActive(type, version);
                return false;
            }

            _electronicType = electronicType;
            _loadedCommands = this._getElectronicTypeCommands(type, version);
            InitializeTimer();
            RaiseElectronicTypeOptionsChanged();
            return true;
        }

        private async Task GetCalibrationAsync()
        {
            RaiseMessageOccurred(true, "GetCalibration");

            // The replies land only in the shared answer map; the event raised after it carries
            // just the type and version.
            await SendAsync(GetCommand(CommandType.Calibration));

            RaiseMessageOccurred(true, "CalibrationReceived");
            RaiseParameterSetsChanged(false);
        }

        /// <summary>
        /// Enqueues all statements on the shared queue, records their count for progress and runs
        /// SendFromStack on the thread pool while holding the write semaphore. Any exception from
        /// the send, timeouts and port errors included, ends here as an empty dictionary, so
        /// callers see a failure only as missing keys.
        /// </summary>
        private async Task<Dictionary<string, string>> SendAsync(IEnumerable<IStatement> commands)
        {
            var listOfCommands = commands.ToList();
            await _writeSemaphore.WaitAsync();
            try
            {
                return await Task.Run(() =>
                {
                    foreach (var command in commands)
                    {
                        this._commandQueue.Enqueue(command);
                    }

                    this._totalParameterCount = this._commandQueue.Count;
                    return this.SendFromStack();
                });
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }
            finally
            {
                _writeSemaphore.Release();
            }
        }

        /// <summary>
        /// Flattens the commands' statements, in order, into one batch.
        /// </summary>
        private async Task<Dictionary<string, string>> SendAsync(IEnumerable<ICommand> commands)
        {
            return await this.SendAsync(commands.SelectMany(x => x.Statements));
        }

        private async Task<Dictionary<string, string>> SendAsync(ICommand command)
        {
            return await this.SendAsync(command.Statements);
        }

        /// <summary>
        /// Writes queued statements until one with an expected result has been sent or the queue is
        /// empty, reads one reply for that batch, checks it and recurses for the rest. The returned
        /// dictionary belongs to the last batch, because each recursion replaces the earlier
        /// result; earlier batches remain only in the shared map. The status event fires after
        /// every batch.
        /// </summary>
        private async Task<Dictionary<string, string>> SendFromStack()
        {
            var port = GetCurrentPort(false);

            bool hasResultFromStack = false;

            try
            {
                try
                {
                    // A port that fails to open becomes PortConnectionException, which
                    // SearchDeviceAsync handles by moving to another port.
                    if (port.IsOpen == false)
                    {
                        port.Open();
                    }
                }
                catch (Exception)
                {
                    throw new PortConnectionException();
                }

                // The loop stops right after a statement with an expected result, so that reply is
                // checked before later statements go out.
                do
                {
                    // Called before each dequeue, including the final empty check, so progress
                    // reaches 100 once the queue is drained.
                    UpdateParameterProgress(_commandQueue.Count);

                    if (this._commandQueue.Any() == false)
                    {
                        break;
                    }

                    this._lastCommand = this._commandQueue.Dequeue();

                    // Only one reply is read per batch, after its last statement; it is read when
                    // any statement in the batch expects a response.
                    if (this._lastCommand.HasAnyResponse)
                    {
                        hasResultFromStack = true;
                    }

                    if (string.IsNullOrEmpty(this._lastCommand.Command) == false)
                    {
                        if (port.IsOpen)
                        {
                            string command = string.Empty;

                            // A hex command is sent as one raw byte. The text after "0x" is parsed
                            // as hex, and the first byte of BitConverter's result, which is the
                            // low byte on a little-endian machine, is written. "0xF1" writes 0xF1;
                            // "0x1F4" parses to 500 and writes 0xF4.
                            if (this._lastCommand.Command.StartsWith("0x"))
                            {
                                command = this._lastCommand.Command;
                                command = command.Remove(0, 2);

                                int value = 0;
                                if (int.TryParse(command, NumberStyles.HexNumber, CultureInfo.InvariantCulture,
                                    out value))
                                {
                                    byte[] s1 = BitConverter.GetBytes(value);
                                    port.Write(new byte[] { s1[0] }, 0, 1);
                                    Log(LogLevel.Debug, CreateDebugLogString(this._lastCommand.Command, true));
                                }
                                else
                                {
                                    throw new Exception("The code was not hexadecimal.");
                                }
                            }
                            else
                            {
                                // Text commands get CRLF and UTF-8 encoding. In oscilloscope mode
                                // they are not written at all, though the statement still counts
                                // for the loop and the reply check.
                                if (this.InOscilloscopeMode == false)
                                {
                                    command = this._lastCommand.Command + "\r\n";

                                    var bytes = Encoding.UTF8.GetBytes(command);
                                    port.Write(bytes, 0, bytes.Count());
                                    Log(LogLevel.Debug, CreateDebugLogString(command, true));
                                }
                            }
                        }
                        else
                        {
                            throw new PortConnectionException();
                        }
                    }

                    // The statement's own pause comes first, then the type's gap between sendings,
                    // which is 100 ms without a type; a batch of five statements therefore waits
                    // at least 500 ms.
                    if (this._lastCommand.HasSleepInterval)
                    {
                        Thread.Sleep(this._lastCommand.SleepInterval);
                    }

                    Thread.Sleep(this._electronicType?.TimeBetweenSendings ?? 100);
                } while (this._lastCommand.HasExpectedResult == false && this._commandQueue.Any());

                var receivedInputBuffer = new Dictionary<string, string>();

                // When no statement expects a response, or during a baud switch, pending input is
                // discarded instead, so those bytes don't reach the next read.
                if (hasResultFromStack && _isSwitchingBaudRate == false)
                {
                    receivedInputBuffer = await this.ReadInputBuffer();
                }
                else
                {
                    var inPort = GetCurrentPort(false);

                    if (inPort.IsOpen)
                    {
                        inPort.DiscardInBuffer();

                    }
                }

                // A confirmed "0xF1" enters oscilloscope mode and reads its speed; a confirmed
                // "0xF7" leaves it. With _changeBaudRateOnOsci set, the port's baud rate is
                // switched after each.
                if (this._lastCommand.HasExpectedResult)
                {
                    this.EnsureResultIsExpected(receivedInputBuffer);

                    if (this._lastCommand.Command == "0xF1")
                    {
                        _osciSpeed = GetDeviceOscilloscopeSpeed();
                        InOscilloscopeMode = true;
                        if (_changeBaudRateOnOsci)
                        {
                            await SetDeviceBaudRate();
                        }
                    }
                    else if (this._lastCommand.Command == "0xF7")
                    {
                        InOscilloscopeMode = false;
                        if (_changeBaudRateOnOsci)
                        {
                            await UnsetDeviceBaudRate();
                        }
                    }
                }

                // Remaining statements go out in a new batch through recursion, and its result
                // replaces this one's.
                if (this._commandQueue.Any())
                {
                    //// More commands in stack to send
                    return await this.SendFromStack();
                }
                else
                {
                    return receivedInputBuffer;
                }
            }
            catch
            {
                // After Disconnect has closed the port, errors are expected and become an empty
                // result; otherwise they propagate to SendAsync.
                if (!_disconnectDevices)
                {
                    throw;
                }

                return new Dictionary<string, string>();
            }
            finally
            {
                this.RaiseConnectionStateChanged(false);
            }
        }

        /// <summary>
        /// Maps "0xF5" to 10, "0xF4" to 20, "0xF3" to 50 and anything else to 0; a 0 makes the
        /// mode-change event carry null args.
        /// </summary>
        private int GetOsciSpeed(string command)
        {
            if (command == "0xF5")
            {
                return 10;
            }
            else if (command == "0xF4")
            {
                return 20;
            }
            else if (command == "0xF3")
            {
                return 50;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Builds "time;user;text;S" for sent text and the same with a trailing E for received
        /// text.
        /// </summary>
        private string CreateDebugLogString(string communication, bool sending)
        {
            string sendingOrReceive = sending ? "S" : "E";
            return $"{DateTime.Now};{_userName};{communication};{sendingOrReceive}";
        }

        /// <summary>
        /// Waits until bytes arrive or the type's response timeout passes, 250 ms without a type,
        /// then reads one reply. No bytes or a closed port raise ResponseTimeoutException. The wait
        /// polls at the sending gap, so it can exceed the timeout by up to one gap: with 250 ms and
        /// 100 ms, the checks fall near 0, 100, 200 and 300 ms.
        /// </summary>
        private async Task<Dictionary<string, string>> ReadInputBuffer()
        {
            Dictionary<string, string> receivedCodes = new Dictionary<string, string>();

            var port = GetCurrentPort(false);

            var sb = new StringBuilder();

            try
            {
                var timeoutCancellation = new CancellationTokenSource(this._electronicType?.ResponseTimeOut ?? 250);

                await Task.Run(() =>
                {
                    while (port.IsOpen && port.BytesToRead == 0)
                    {
                        if (timeoutCancellation.Token.IsCancellationRequested)
                        {
                            return;
                        }

                        Thread.Sleep(this._electronicType?.TimeBetweenSendings ?? 100);
                    }
                });

                if (port.IsOpen == false || port.BytesToRead == 0)
                {
                    throw new ResponseTimeoutException();
                }

                // In oscilloscope mode the bytes go raw to OscilloscopeValuesReceived. The read
                // loop leaves after the first non-empty chunk, so one call delivers what was
                // waiting at that moment.
                if (this.InOscilloscopeMode)
                {
                    byte[] oscilloscopeValues = await Task.Run(() =>
                    {
                        byte[] buffer = null;
                        var buildString = string.Empty;

                        while (port.IsOpen && port.BytesToRead > 0 && buildString.EndsWith("\r\n<") == false)
                        {
                            buffer = new byte[port.BytesToRead];
                            port.Read(buffer, 0, buffer.Count());

                            if (buffer.Count() > 0)
                            {
                                break;
                            }

                            buildString = sb.ToString();

                            if (buildString.EndsWith("\r\n<") == false)
                            {
                                Thread.Sleep(7);
                            }
                        }

                        return buffer;
                    });

                    RaiseOscilloscopeValuesReceived(oscilloscopeValues);

                    // Only a pending "0xF7" gets a parsed answer: the last byte is decoded with
                    // UTF-7 and passed to TryAddToDictionary, for EnsureResultIsExpected to check.
                    var f7Value = string.Empty;
                    if (this._lastCommand.Command == "0xF7")
                    {
                        f7Value = Encoding.UTF7.GetString(new byte[] { oscilloscopeValues.Last() });
                        receivedCodes = TryAddToDictionary(f7Value);
                    }
                }
                else
                {
                    // Reads chunks until the text ends with "\r\n<" or no bytes are waiting.
                    // Between chunks it pauses one sending gap, unless the text starts with "0xF1"
                    // or is complete. The read ends at the first check that finds no bytes
                    // waiting, so the rest of a reply must arrive within one gap of each chunk.
                    await Task.Run(() =>
                    {
                        var buildString = string.Empty;

                        while (port.IsOpen && port.BytesToRead > 0 && buildString.EndsWith("\r\n<") == false)
                        {
                            byte[] buffer = new byte[port.BytesToRead];
                            port.Read(buffer, 0, buffer.Count());

                            sb.Append(Encoding.UTF7.GetString(buffer));
                            buildString = sb.ToString();

                            if (buildString.StartsWith("0xF1") == false &&
                                buildString.EndsWith("\r\n<") == false)
                            {
                                Thread.Sleep(this._electronicType?.TimeBetweenSendings ?? 100);
                            }
                        }
                    });

                    this.lastRawBuffer = sb.ToString();
                    Log(LogLevel.Debug, CreateDebugLogString(this.lastRawBuffer, false));

                    receivedCodes = this.TryAddToDictionary(sb.ToString());
                }
            }
            catch (ResponseTimeoutException)
            {
                throw;
            }
            catch (Exception ex)
            {
                // Any other error is logged at Info level and rethrown unchanged.
                this.Log(NLog.LogLevel.Info, ex.Message);
                throw;
            }

            return receivedCodes;
        }

        //// sometimes coming value like: "c62_4" and it's should be: "c62_47" or "c62=47". For example: "dc=20", without \r\n
        private Dictionary<string, string> TryAddToDictionary(string input)
        {
            // Splits the reply into items at "\r\n<", and each item at "\r\n". Two parts give a
            // key and a value: "V\r\n1.2\r\n<" yields V = 1.2. One part with one '=' is split
            // around it: "dc=20" yields dc = 20. A lone "PNA" is ignored. Other items with '=' are
            // trimmed and split at the first one: "a=b=c" yields a = "b=c". Items whose first
            // character code is 0xF2 or 0xF7 go under the last command, and the rest under
            // UNREADABLE.
            var items = input.Split(new[] { "\r\n<" }, StringSplitOptions.RemoveEmptyEntries);
            var receivedCodes = new Dictionary<string, string>();

            foreach (var item in items)
            {
                this.Log(LogLevel.Info, $"Item:{item}");

                var values = item.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);

                if (values.Length == 2)
                {
                    AddOrUpdate(receivedCodes, values[0], values[1]);

                    AddOrUpdate(_receivedAnswers, values[0], values[1]);
                }
                else if (values.Length == 1 && values[0].Count(c => c == '=') == 1)
                {
                    // Lazy match up to the '=' and everything after it: "c62=47" gives name "c62"
                    // and value "47". "=5" gives an empty name, since the name pattern needs one
                    // character before the '='.
                    var parameterName = System.Text.RegularExpressions.Regex.Match(values[0], @".+?(?==)").Value;
                    var parameterValue = System.Text.RegularExpressions.Regex.Match(values[0], @"(?<==).*").Value;
                    AddOrUpdate(receivedCodes, parameterName, parameterValue);
                    AddOrUpdate(_receivedAnswers, parameterName, parameterValue);
                }
                else if (values.Length != 1 || values[0].Equals("PNA", StringComparison.OrdinalIgnoreCase) == false)
                {
                    if (values.Any())
                    {
                        if (item.Any(c => c == '='))
                        {
                            string trimmedInput = item.Trim();
                            int separatorIndex = trimmedInput.IndexOf('=');
                            string command = trimmedInput.Substring(0, separatorIndex);
                            string value = trimmedInput.Substring(separatorIndex + 1);
                            AddOrUpdate(receivedCodes, command, value);

                            AddOrUpdate(_receivedAnswers, command, value);
                        }
                        else if (item[0] == 0xF2 || item[0] == 0xF7)
                        {
                            // This case and the unreadable one fill only the returned dictionary,
                            // not the shared map.
                            AddOrUpdate(receivedCodes, this._lastCommand.Command, item);
                        }
                        else
                        {
                            AddOrUpdate(receivedCodes, UNREADABLE_MESSAGE, item);
                            Log(LogLevel.Info, "Received answer has invalid format: " + item);
                        }
                    }
                }
            }

            foreach (var item in receivedCodes)
            {
                Log(LogLevel.Info, $"Received: {item.Key.PadLeft(3)} = {item.Value}");
            }

            return receivedCodes;
        }

        private static void AddOrUpdate(Dictionary<string, string> dictionary, string key, string value)
        {
            if (dictionary.ContainsKey(key))
            {
                dictionary[key] = value;
            }
            else
            {
                dictionary.Add(key, value);
            }
        }

        /// <summary>
        /// Rebuilds the port set from settings. It stops and disposes the timer, closes and
        /// disposes every port while logging each failure, and creates a new timer. It then
        /// replaces the port list, the answer map and the command queue, so everything parsed so
        /// far is lost.
        /// </summary>
        private void Refresh()
        {
            this.RaiseMessageOccurred(true, "InitializePortsAndBaudrates");

            _lifeCycle.Stop();
            _lifeCycle.Dispose();

            foreach (var port in _portList)
            {
                try
                {
                    port.Close();
                }
                catch (Exception ex)
                {
                    Log(NLog.LogLevel.Info, ex.Message);
                }

                try
                {
                    port.Dispose();
                }
                catch (Exception ex)
                {
                    Log(NLog.LogLevel.Info, ex.Message);
                }
            }

            this.InitializeTimer();

            // Only the first Refresh after Start calls Disconnect here: Disconnect sets
            // _disconnectDevices and clears _run, and only Start resets the flag.
            if (_disconnectDevices == false)
            {
                this.RaiseConnectionStateChanged(false);
                this.Disconnect();
            }

            if (_portList != null)
            {
                _portList.Clear();
            }

            _portList = new List<SerialPort>();
            _receivedAnswers = new Dictionary<string, string>();
            _commandQueue = new Queue<IStatement>();

            // With no configured rates, 9600 is appended to the current list, which keeps whatever
            // it already holds.
            if (this._settings.ConfigBaudRates.Count > 0)
            {
                _configBaudRates = this._settings.ConfigBaudRates.ToList();
            }
            else
            {
                _configBaudRates.Add(9600);
            }

            var availablePorts = SerialPort.GetPortNames();

            foreach (var plannedPort in _settings.PortList)
            {
                // A port the settings name is also taken when its path exists (a pseudo-terminal is
                // not listed by GetPortNames); RTS is set only on listed ports.
                if (availablePorts.Contains(plannedPort) || System.IO.File.Exists(plannedPort))
                {
                    // Each port starts at the first configured rate, with a 500 ms write timeout
                    // and no handshake.
                    _portList.Add(new SerialPort(plannedPort)
                    {
                        WriteTimeout = 500,
                        BaudRate = _configBaudRates.First(),
                        Parity = _settings.ConfigParity,
                        DataBits = _settings.ConfigDataBits,
                        StopBits = _settings.ConfigStopBits,
                        Handshake = Handshake.None,
                        RtsEnable = availablePorts.Contains(plannedPort)
                    });
                }
            }
        }

        /// <summary>
        /// Steps to the next baud rate on the same port. After the last rate, or when nextPort is
        /// true, it closes the current port and moves to the first rate of the next port; past the
        /// last port it refreshes and wraps to 0/0. With two ports and rates [9600, 19200] the
        /// order is (0,0), (0,1), (1,0), (1,1), then refresh and (0,0). A new rate reaches a port
        /// only when GetCurrentPort(true) is called.
        /// </summary>
        private void SetNextPortOrBaudRate(bool nextPort = false)
        {
            if (nextPort == false)
            {
                if (_selectedBaudRateIndex < _configBaudRates.Count - 1)
                {
                    _selectedBaudRateIndex++;
                    return;
                }
            }

            if (_selectedPortIndex < _portList.Count - 1)
            {
                // GetCurrentPort(true) first applies the rate at the current index to the port
                // being left.
                var port = this.GetCurrentPort(true);

                try
                {
                    port.Close();
                }
                catch (Exception ex)
                {
                    Log(NLog.LogLevel.Info, ex.Message);
                }

                _selectedPortIndex++;
                _selectedBaudRateIndex = 0;
            }
            else
            {
                this.RaiseMessageOccurred(true, "NoDevicesFound");

                this.Refresh();

                _selectedPortIndex = 0;
                _selectedBaudRateIndex = 0;
            }
        }

        /// <summary>
        /// Returns null when the port index is outside the list, including -1. With setBaudRate it
        /// applies the selected rate only if it differs from the port's rate and the rate index is
        /// not negative.
        /// </summary>
        private SerialPort GetCurrentPort(bool setBaudRate = false)
        {
            SerialPort port = null;

            if (_selectedPortIndex >= 0 && _portList.Count > _selectedPortIndex)
            {
                port = _portList[_selectedPortIndex];
            }

            if (setBaudRate && port != null && _selectedBaudRateIndex >= 0 && port.BaudRate != _configBaudRates[_selectedBaudRateIndex])
            {
                port.BaudRate = _configBaudRates[_selectedBaudRateIndex];
            }

            return port;
        }

        /// <summary>
        /// CR and LF become the two-character texts backslash-r and backslash-n, so a multi-line
        /// reply is logged on one line.
        /// </summary>
        private void Log(NLog.LogLevel logLevel, string input)
        {
            //// Text with special chars
            string unSpecialCharInput = System.Text.RegularExpressions.Regex.Replace(
              System.Text.RegularExpressions.Regex.Replace(input, "\\r", "\\r"), "\\n", "\\n");
            this._logger.Log(logLevel, unSpecialCharInput);
        }

        /// <summary>
        /// Reads the PWM parameters, article name and device number in one queue with progress
        /// reporting on. The event gets this send's result, with article name and serial number
        /// looked up in the shared map.
        /// </summary>
        private async Task GetParameterValuesAsync()
        {
            _reportProgress = true;
            RaiseMessageOccurred(true, "GetParameterValues");

            var commands = new[] { GetCommand(CommandType.PwmParameters), GetCommand(CommandType.ArticleName), GetCommand(CommandType.DeviceNumber) };
            var receivedCodes = await SendAsync(commands);
            RaiseMessageOccurred(true, "ParameterValuesReceived");
            RaiseParameterValuesReceived(receivedCodes);
            _reportProgress = false;
        }

        /// <summary>
        /// Returns before the commands are sent. InOscilloscopeMode is not set here; SendFromStack
        /// sets it once a "0xF1" statement with an expected result is confirmed.
        /// </summary>
        public async void StartOscilloscope(bool changeBaudRate)
        {
            _changeBaudRateOnOsci = changeBaudRate;
            if (this.InOscilloscopeMode == false)
            {
                await RunOperation(async () =>
                {
                    var list = new List<ICommand> { this.GetCommand(CommandType.EnterOscilloscopeMode), this.GetCommand(CommandType.SendValuesContinuously) };

                    await SendAsync(list);
                });
            }
        }

        /// <summary>
        /// Stops polling first, then runs the exit command on the thread pool and blocks the caller
        /// until it finishes. SendFromStack clears the mode when "0xF7" is confirmed.
        /// </summary>
        public void StopOscilloscope()
        {
            if (InOscilloscopeMode)
            {
                _lifeCycle.Stop();
                Task.Run(
                    () => RunOperation(async () =>
                    {
                        var command = this.GetCommand(CommandType.ExitOscilloscopeMode);
                        await SendAsync(command);
                    })
                ).Wait();
            }
        }

        /// <summary>
        /// Skipped when no type is loaded or the type has no checksum.
        /// </summary>
        private async Task GetCheckSumAsync()
        {
            if (this._electronicType == null || this._electronicType.HasCheckSum == false)
            {
                return;
            }

            RaiseMessageOccurred(true, "GetChecksum");

            var command = this.GetCommand(CommandType.Checksum);
            var receivedCodes = await this.SendAsync(command);

            RaiseMessageOccurred(true, "CheckSumReceived");
            RaiseCheckSumReceived(receivedCodes);
        }

        /// <summary>
        /// Each of the step methods here sends one loaded command when the type's flag allows it,
        /// and reads _electronicType without a null check, so they need SetElectronicType to have
        /// succeeded.
        /// </summary>
        private async Task UnlockParameter()
        {
            if (this._electronicType.HasUnlockParameter)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Unlock parameter");

                var command = this.GetCommand(CommandType.UnlockParameter);

                await this.SendAsync(command);
            }
        }

        private async Task InternalDisableValve()
        {
            if (this._electronicType.HasDisableValve)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Disable valve");

                var command = this.GetCommand(CommandType.DisableValve);

                await this.SendAsync(command);
            }
        }

        /// <summary>
        /// Sets the article name as the argument of the loaded command before sending; no type flag
        /// gates this step.
        /// </summary>
        private async Task SetArticleName(string articleName)
        {
            this.RaiseMessageOccurred(true, "CurrentStep", "Article name");

            var command = this.GetCommand(CommandType.SendArticleName);
            command.SetArgument(articleName);

            await this.SendAsync(command);
        }

        private async Task SetSerialNumber(string serialNumber)
        {
            this.RaiseMessageOccurred(true, "CurrentStep", "Serial number");

            var command = this.GetCommand(CommandType.SendSerialNumber);
            command.SetArgument(serialNumber);

            await this.SendAsync(command);
        }

        /// <summary>
        /// Wraps the given statements into one command, so the whole set goes through a single
        /// SendAsync call.
        /// </summary>
        private async Task SendParameter(IList<IStatement> parameterSet, bool setpointOnly)
        {
            this.RaiseMessageOccurred(true, "CurrentStep", "Sending parameter");

            var command = new CommandModel()
            {
                Statements = parameterSet
            };

            await this.SendAsync(command);
        }

        private async Task InternalEnableValve()
        {
            if (this._electronicType.HasEnableValve)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Enable valve");

                var command = this.GetCommand(CommandType.EnableValve);

                await this.SendAsync(command);
            }
        }

        private async Task LockParameter()
        {
            if (this._electronicType.HasLockParameter)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Lock parameter");

                var command = this.GetCommand(CommandType.LockParameter);

                await this.SendAsync(command);
            }
        }

        private async Task InternalResetProcessValues()
        {
            if (this._electronicType.HasResetProcessValues)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Reset process values");
                var command = this.GetCommand(CommandType.RecalculateActualValues);
                await this.SendAsync(command);
            }
        }

        /// <summary>
        /// Uses the WriteClockData command, the same one the public ResetOperationHourCounter
        /// sends.
        /// </summary>
        private async Task InternalResetOperationHourCounter()
        {
            if (this._electronicType.HasResetOperationHourCounter)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Reset operation hour counter");
                var command = this.GetCommand(CommandType.WriteClockData);
                await this.SendAsync(command);
            }
        }

        /// <summary>
        /// Sent unconditionally, unlike the flag-gated steps.
        /// </summary>
        private async Task SaveAsDefault()
        {
            this.RaiseMessageOccurred(true, "CurrentStep", "Save as default");

            var command = this.GetCommand(CommandType.SaveAsDefault);

            await this.SendAsync(command);
        }

        private async Task ParameterSetCheckSum()
        {
            if (this._electronicType.HasCheckSum)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Checksum");

                var command = this.GetCommand(CommandType.CheckSumParameter);

                await this.SendAsync(command);
            }
        }

        private async Task InternalResetValve()
        {
            if (this._electronicType.HasResetValve)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "Reset Valve");

                var command = this.GetCommand(CommandType.ResetValve);

                await this.SendAsync(command);
            }
        }

        /// <summary>
        /// Re-reads the three parameter commands into the shared map without raising any event.
        /// </summary>
        internal async Task InternalReloadParameter()
        {
            var commands = new[] { GetCommand(CommandType.PwmParameters), GetCommand(CommandType.ArticleName), GetCommand(CommandType.DeviceNumber) };
            var receivedCodes = await SendAsync(commands);
        }
        #endregion

        #region manual methods for GUI control

        /// <summary>
        /// Starts a scan on the thread pool and returns at once; results arrive as
        /// ElectronicTypeFound events.
        /// </summary>
        public void SearchDevices(IList<string> ports)
        {
            Task.Run(() => InternalSearchDevices(ports));
        }

        /// <summary>
        /// Tries every listed port at every configured rate, once each, with restart disabled, so a
        /// failed probe just moves on. A probe counts only when M, V, M1 and M2 all arrive. A found
        /// device raises ElectronicTypeFound with a null sender and disconnects. The break leaves
        /// only the rate loop, so the scan goes on with the next port and can report several
        /// devices.
        /// </summary>
        private async Task InternalSearchDevices(IList<string> ports)
        {
            if (_run)
            {
                this.Disconnect();
            }

            _run = true;

            // The given ports replace the settings' list, and Refresh builds the port objects from
            // it.
            this._settings.PortList = ports;
            _configBaudRates = this._settings.ConfigBaudRates.ToList();

            this.Refresh();

            for (int portIndex = 0; portIndex < _portList.Count; portIndex++)
            {
                _selectedPortIndex = portIndex;

                for (int baudRateIndex = 0; baudRateIndex < _configBaudRates.Count; baudRateIndex++)
                {
                    SerialPort port = null;

                    _selectedBaudRateIndex = baudRateIndex;

                    try
                    {
                        // Applies the rate for this index to the port, then closes and disposes it
                        // before the probe.
                        port = this.GetCurrentPort(true);

                        if (port != null)
                        {
                            port.Close();
                            port.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log(NLog.LogLevel.Error, ex.Message);
                    }

                    // Clears the identity keys, so the checks below see only this probe's answers.
                    this.RemoveValveInfo();

                    bool found = await SearchDeviceAsync(null, null, false);

                    if (found)
                    {
                        found = await GetVersionAsync();
                    }

                    if (found == true)
                    {
                        found = await GetValveInfoAsync();

                        if (found)
                        {
                            var type = _receivedAnswers["M"];
                            var version = _receivedAnswers["V"];
                            var valveSpecification = _receivedAnswers["M1"];
                            var valveNumber = _receivedAnswers["M2"];

                            ElectronicTypeFound.Invoke(null, new ElectronicTypeEventArgs(type, version, _portList[portIndex].PortName, _configBaudRates[baudRateIndex], valveSpecification, valveNumber, null, null, null));
                            this.Disconnect();
                            this.RaiseConnectionStateChanged(false);
                            break;
                        }
                    }

                    if (port != null && port.IsOpen)
                    {
                        port.Close();
                    }

                    port = null;
                }
            }
        }

        public void RemoveValveInfo()
        {
            _receivedAnswers.Remove("M");
            _receivedAnswers.Remove("V");
            _receivedAnswers.Remove("M1");
            _receivedAnswers.Remove("M2");
        }

        /// <summary>
        /// Expects a SerialConnectionParameter, whose lookups are stored for SetElectronicType. A
        /// running session is disconnected first and the disconnect flag is cleared. The search
        /// then starts on the thread pool at the requested port and rate, without being awaited.
        /// </summary>
        public void Start(IConnectionParameter connectionParameter)
        {
            var serialConnectionParameter = connectionParameter as SerialConnectionParameter;
            this._getElectronicTypeCommands = serialConnectionParameter.GetElectronicTypeCommands;
            this._getElectronicType = serialConnectionParameter.GetElectronicType;
            if (_run)
            {
                Disconnect();
            }

            _disconnectDevices = false;
            RaiseMessageOccurred(true, "StartElectronicDetection");

            Task.Run(() =>
            {
                _run = true;
                //Start refresh and search infinitly
                FindDevice(serialConnectionParameter.Port, serialConnectionParameter.BaudRate);
            });
        }

        /// <summary>
        /// Stops the timer and drops the answers, the queue and the device type. It then either
        /// advances the port or rate or, when neither is asked for, rebuilds the port list.
        /// Listeners then receive cleared values: null parameters, no process values, empty
        /// parameter sets, min/max and calibration data, and a fresh connection status.
        /// </summary>
        private void ReStart(bool nextBaudRate, bool nextPort = false)
        {
            lock (_locker)
            {
                _lifeCycle.Stop();
            }

            _receivedAnswers = new Dictionary<string, string>();
            _commandQueue = new Queue<IStatement>();
            _electronicType = null;

            if (nextBaudRate || nextPort)
            {
                this.SetNextPortOrBaudRate(nextPort);
            }
            else
            {
                this.Refresh();
            }

            this.RaiseParameterValuesReceived(null);
            this.RaiseProcessValuesReceived(false);
            this.RaiseParameterSetsChanged(true);
            this.RaiseMinMaxDataReceived(null);
            this.RaiseCalibrationDataReceived(null, false);
            this.RaiseConnectionStateChanged(false);
        }

        /// <summary>
        /// ReStart(false, false) refreshes the ports, which resets the port and baud indices only
        /// through SetNextPortOrBaudRate. The search then resumes at the current indices, or at
        /// 0/0 when they no longer fit the lists.
        /// </summary>
        public void ReStartAndFindDevice()
        {
            ReStart(false, false);
            // Without ports nothing more happens; the search restarts only when some port exists.
            if (_portList.Count > 0)
            {
                if (_selectedPortIndex < 0 || _selectedPortIndex >= _portList.Count)
                {
                    _selectedPortIndex = 0;
                    _selectedBaudRateIndex = 0;
                }

                if (_selectedBaudRateIndex < 0 || _selectedBaudRateIndex >= _configBaudRates.Count)
                {
                    _selectedBaudRateIndex = 0;
                }
                // Not awaited. When called inside an operation, this search queues on the
                // operation semaphore and starts after that operation ends.
                FindDevice(_portList[_selectedPortIndex].PortName, _configBaudRates[_selectedBaudRateIndex]);
            }
        }

        /// <summary>
        /// Returns "-" for any missing key.
        /// </summary>
        public string TryGetValue(string key)
        {
            string type = "-";
            if (_receivedAnswers.TryGetValue(key, out type) == false)
            {
                type = "-";
            }

            return type;
        }

        /// <summary>
        /// The key is the text before '=' of the command's only responding statement; for a
        /// statement "a1=" the key is "a1". Single throws when no statement or several statements
        /// respond, and a missing answer gives null.
        /// </summary>
        private string GetResponse(Dictionary<string, string> answers, CommandType type)
        {
            string key = this.GetCommand(type)
                .Statements.Single(x => x.HasAnyResponse)
                .Command.Split('=')[0];

            if (answers.TryGetValue(key, out var valueKey))
            {
                return valueKey;
            }

            return null;
        }

        /// <summary>
        /// Sets the edited value as the argument of the given statements and publishes this send's
        /// result through EditedParameterValuesReceived. Returns before the send completes.
        /// </summary>
        public async void SendEditedParameter(IParameter model, IList<IStatement> statements)
        {
            await this.RunOperation(async () =>
            {
                var command = new CommandModel
                {
                    Statements = statements
                };
                command.SetArgument(model.Value);

                var receivedCodes = await this.SendAsync(command);
                this.RaiseEditedParameterValuesReceived(receivedCodes);
            });
        }

        internal async void Send(ICommand command)
        {
            await this.RunOperation(async () =>
            {
                await this.SendAsync(command);
            });
        }

        /// <summary>
        /// Leaves polling stopped and starts a fresh search after saving, which reloads everything
        /// once the device is found again.
        /// </summary>
        internal async void StopMinMax()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.SaveAsDefault);

                await this.SendAsync(command);
                this.ReStartAndFindDevice();
            }, false);
        }

        /// <summary>
        /// Does nothing on the device. Its effect is that RunOperation restarts the life-cycle
        /// timer that the min/max operations left stopped, provided a type is loaded.
        /// </summary>
        internal async void CancelMinMax()
        {
            await this.RunOperation(async () =>
            {
                await Task.Yield();
            });
        }

        /// <summary>
        /// Saves, then re-reads the checksum and parameters within the same operation.
        /// </summary>
        public async void SetAsDefault()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.SaveAsDefault);
                await this.SendAsync(command);
                await this.GetCheckSumAsync();
                await this.GetParameterValuesAsync();
            });
        }

        /// <summary>
        /// After the reset, the device is searched for and loaded again from scratch.
        /// </summary>
        public async void ResetParameter()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.ResetParameterToDefault);

                await this.SendAsync(command);

                await this.GetCheckSumAsync();

                this.ReStartAndFindDevice();
            });
        }

        private async Task InternalLoadFactorySettings()
        {
            if (this._electronicType.HasLoadFactorySettings)
            {
                this.RaiseMessageOccurred(true, "CurrentStep", "LoadFactorySettings");
                var command = this.GetCommand(CommandType.LoadFactorySettings);
                await this.SendAsync(command);
            }
        }

        /// <summary>
        /// ReloadParameter is itself an operation, so it waits for this one to end and then
        /// reloads.
        /// </summary>
        public async void LoadFactorySettings()
        {
            await this.RunOperation(async () =>
            {
                this._totalParameterCount = 0;

                _reportProgress = true;
                await this.InternalLoadFactorySettings();
                _reportProgress = false;

                this.ReloadParameter();
            });
        }

        /// <summary>
        /// Sends the given message together with the analog value and calibration position reads in
        /// one queue, and leaves polling stopped afterwards.
        /// </summary>
        internal async void SendInCalibrationMode(ICommand message)
        {
            await RunOperation(async () =>
            {
                var commands = new[] { message, GetCommand(CommandType.ReadAnalogValue), GetCommand(CommandType.ReadCalibrationDataPosition) };
                var receivedCodes = await SendAsync(commands);
                RaiseCalibrationDataReceived(receivedCodes, true);
            }, false);
        }

        /// <summary>
        /// Writes a parameter set in a fixed order: unlock, disable, load factory settings, article
        /// name, serial number, parameters, enable, lock, optional resets, save, checksum, reset
        /// valve. ChangeSerialNumberOnly skips the article name, the parameters and the checksum. A
        /// failed step returns an empty result and the sequence goes on. The final event reads "u7"
        /// from the shared map.
        /// </summary>
        public async Task SendParameterSet(IList<IStatement> parameterSet, string articleName, string serialNumber, ParameterSetOption options)
        {
            await this.RunOperation(async () =>
            {
                await this.UnlockParameter();

                await this.InternalDisableValve();

                await this.InternalLoadFactorySettings();

                if (options.HasFlag(ParameterSetOption.ChangeSerialNumberOnly) == false)
                {
                    await this.SetArticleName(articleName);
                }

                await this.SetSerialNumber(serialNumber);

                if (options.HasFlag(ParameterSetOption.ChangeSerialNumberOnly) == false)
                {
                    await this.SendParameter(parameterSet, options.HasFlag(ParameterSetOption.ChangeSetpointOptionOnly));
                }

                await this.InternalEnableValve();

                await this.LockParameter();

                if (options.HasFlag(ParameterSetOption.ResetProcessValues))
                {
                    await this.InternalResetProcessValues();
                }

                if (options.HasFlag(ParameterSetOption.ResetOperationHourCounter))
                {
                    await this.InternalResetOperationHourCounter();
                }

                await this.SaveAsDefault();

                if (options.HasFlag(ParameterSetOption.ChangeSerialNumberOnly) == false)
                {
                    await this.ParameterSetCheckSum();
                }

                await this.InternalResetValve();

                this.RaiseParameterSetCheckSumReceived(_receivedAnswers);

            });
        }

        /// <summary>
        /// The serial-number part of SendParameterSet, without article name, parameters, the
        /// optional resets, the checksum or the final event.
        /// </summary>
        internal async Task SendSerialNumberTask(string serialNumber)
        {
            await this.RunOperation(async () =>
            {
                await this.UnlockParameter();

                await this.InternalDisableValve();

                await this.InternalLoadFactorySettings();

                await this.SetSerialNumber(serialNumber);

                await this.InternalEnableValve();

                await this.LockParameter();

                await this.SaveAsDefault();

                await this.InternalResetValve();
            });
        }

        internal async void SendInMinMaxMode(IEnumerable<ICommand> commands)
        {
            await this.RunOperation(async () =>
            {
                var receivedCodes = await this.SendAsync(commands);
                this.RaiseMinMaxDataReceived(receivedCodes);
            }, false);
        }

        /// <summary>
        /// The event carries the whole shared answer map, not just this send's reply.
        /// </summary>
        internal async void ReloadParameter()
        {
            await this.RunOperation(async () =>
            {
                _reportProgress = true;
                this.RaiseMessageOccurred(true, "GetParameterValues");

                var commands = new[] { GetCommand(CommandType.PwmParameters), GetCommand(CommandType.ArticleName), GetCommand(CommandType.DeviceNumber) };
                var receivedCodes = await SendAsync(commands);

                this.RaiseMessageOccurred(true, "DataLoadingCompleted");
                this.RaiseParameterValuesReceived(_receivedAnswers);
                this.RaiseDataLoadingCompleted();
                _reportProgress = false;

            });
        }

        public async void RefreshProcessValues()
        {
            await this.RunOperation(async () =>
            {
                await this.GetProcessValuesAsync();
            });
        }

        /// <summary>
        /// Without a loaded type or process value support, listeners get a not-able result.
        /// Otherwise the eight reads go out in one queue, and RaiseProcessValuesReceived takes
        /// their values from the shared map.
        /// </summary>
        internal async Task GetProcessValuesAsync()
        {
            if (this._electronicType == null || this._electronicType.HasProcessValues == false)
            {
                this.RaiseProcessValuesReceived(false);
                return;
            }

            this.RaiseMessageOccurred(true, "GetProcessValues");

            var commands = new List<ICommand>
                        {
                            GetCommand(CommandType.ActualTemperature),
                            GetCommand(CommandType.ActualUnitRunHours),
                            GetCommand(CommandType.ActualUnitRunMinutes),
                            GetCommand(CommandType.ActualVoltage),
                            GetCommand(CommandType.ActualVoltageLoad),
                            GetCommand(CommandType.ActualErrors),
                            GetCommand(CommandType.TemperatureMax),
                            GetCommand(CommandType.VoltageMax)
                        };

            await this.SendAsync(commands);
            this.RaiseMessageOccurred(true, "ProcessValuesReceived");
            this.RaiseProcessValuesReceived();
        }

        /// <summary>
        /// Writes the content's statements to the device, then restarts the search so everything is
        /// read again.
        /// </summary>
        public async void ReadServiceFile(ICommand serviceFileContent)
        {
            await this.RunOperation(async () =>
            {
                await this.SendAsync(serviceFileContent);

                this.ReStartAndFindDevice();
            });
        }

        /// <summary>
        /// Sends only the statements without a value, then lists every statement with its received
        /// value, or with its stored value if none came. With "a" empty and "b" set to 5, only "a"
        /// is sent, and a reply a = 3 gives [a = 3, b = 5].
        /// </summary>
        public async Task<List<IStatement>> BuildServiceFile()
        {
            List<IStatement> statements = new List<IStatement>();
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.SendServiceFile);
                var fileCommand = new CommandModel
                {
                    Statements = command.Statements.Where(x => x.HasValue == false).ToList()
                };

                var result = await this.SendAsync(fileCommand);

                foreach (var item in command.Statements)
                {
                    string value = null;
                    if (result.TryGetValue(item.ParameterName, out value) == false)
                    {
                        value = item.Value;
                    }

                    var statement = new StatementModel(item.ParameterName, true, value);
                    statements.Add(statement);
                }
            });

            return statements;
        }

        public async void DeactivateRegelkreis()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.DeactivateRegelkreis);
                var receivedCodes = await this.SendAsync(command);
                this.RaiseRegelkreisValuesReceived(receivedCodes);
            }, true);
        }
        #endregion

        #region auswertung Methoden

        /// <summary>
        /// Moves to the next rate, or to the next port after the last rate, publishes the status
        /// and starts a new probe without waiting for it; the lock covers only the start.
        /// </summary>
        public void ContinueDeviceSearching(string port, int baudRate)
        {
            lock (_locker)
            {
                this.SetNextPortOrBaudRate();
                RaiseConnectionStateChanged(false);
                this.FindDevice(port, baudRate);
            }
        }

        /// <summary>
        /// Reads _electronicType without a null check, so it needs a loaded type. Without min/max
        /// support, listeners get cleared values.
        /// </summary>
        internal async Task GetMinMaxValuesAsync()
        {
            if (this._electronicType.HasMinMax == false)
            {
                this.RaiseMinMaxDataReceived(null);
                return;
            }

            this.RaiseMessageOccurred(true, "GetMinMaxValues");

            var commands = new List<ICommand>
                        {
                            GetCommand(CommandType.MaxActualTemperature),
                            GetCommand(CommandType.MinActualTemperature),
                            GetCommand(CommandType.MaxActualInlet),
                            GetCommand(CommandType.MinActualInlet)
                        };

            var receivedCodes = await this.SendAsync(commands);
            this.RaiseMessageOccurred(true, "MinMaxValuesReceived");
            this.RaiseMinMaxDataReceived(receivedCodes);
        }

        #endregion

        #region aktuelle Wert GUI Methoden

        /// <summary>
        /// Each GUI method in this group runs its step inside RunOperation and returns before it
        /// finishes.
        /// </summary>
        public async void DisableValve()
        {
            await this.RunOperation(async () =>
            {
                await this.InternalDisableValve();
            });
        }

        public async void EnableValve()
        {
            await this.RunOperation(async () =>
            {
                await this.InternalEnableValve();
            });
        }

        /// <summary>
        /// After the reset, the three parameter reads are repeated, and the event carries the whole
        /// shared map.
        /// </summary>
        public async void ResetValve()
        {
            await this.RunOperation(async () =>
            {
                await this.InternalResetValve();
                this.RaiseMessageOccurred(true, "GetParameterValues");

                var commands = new[] { GetCommand(CommandType.PwmParameters), GetCommand(CommandType.ArticleName), GetCommand(CommandType.DeviceNumber) };
                var receivedCodes = await SendAsync(commands);

                this.RaiseMessageOccurred(true, "DataLoadingCompleted");
                this.RaiseParameterValuesReceived(_receivedAnswers);
                this.RaiseDataLoadingCompleted();
            });
        }

        public async void ResetProcessValues()
        {
            await this.RunOperation(async () =>
            {
                await this.InternalResetProcessValues();
            });
        }

        public async void SaveParameter()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.WriteParametersToEeprom);
                await this.SendAsync(command);
            });
        }

        /// <summary>
        /// A blank name is replaced by "default" before sending.
        /// </summary>
        public async void SendArticleName(string articleName)
        {
            await this.RunOperation(async () =>
            {
                if (string.IsNullOrWhiteSpace(articleName))
                {
                    articleName = "default";
                }

                var command = this.GetCommand(CommandType.SendArticleName);
                command.SetArgument(articleName);

                await this.SendAsync(command);
            });
        }

        /// <summary>
        /// A blank serial number is replaced by "default", as in SendArticleName.
        /// </summary>
        public async void SendSerialNumber(string serialNumber)
        {
            await this.RunOperation(async () =>
            {
                if (string.IsNullOrWhiteSpace(serialNumber))
                {
                    serialNumber = "default";
                }

                var command = this.GetCommand(CommandType.SendSerialNumber);
                command.SetArgument(serialNumber);

                await this.SendAsync(command);
            });
        }

        public async void ErrorAcknowledgment()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.FaultAck);
                await this.SendAsync(command);
            });
        }

        public async void ResetOperationHourCounter()
        {
            await this.RunOperation(async () =>
            {
                var command = this.GetCommand(CommandType.WriteClockData);
                await this.SendAsync(command);
            });
        }

        #endregion

        #region event Methoden

        /// <summary>
        /// Compares the reply filed under the last command with its expected result, ignoring case.
        /// For a hex command, the code of the first character is formatted as uppercase hex with
        /// "0x": a character with code 241 becomes "0xF1". A missing or different answer throws,
        /// which ends the batch in SendFromStack.
        /// </summary>
        private void EnsureResultIsExpected(Dictionary<string, string> receivedCodes)
        {
            if (!receivedCodes.ContainsKey(this._lastCommand.Command))
            {
                throw new Exception("NoAnswerForExpectedResult" + this._lastCommand.Command + this._lastCommand.ExpectedResult);
            }

            string expectedResult = this._lastCommand.ExpectedResult;
            string receivedResult = receivedCodes[this._lastCommand.Command];
            if (this._lastCommand.Command.StartsWith("0x"))
            {
                int resultInt = receivedResult[0];
                receivedResult = "0x" + resultInt.ToString("X");
            }

            if (receivedResult.Equals(expectedResult, StringComparison.OrdinalIgnoreCase) == false)
            {
                throw new Exception("Not expected Result");
            }
        }

        /// <summary>
        /// Every set raises OscilloscopeModeChanged, even when the value does not change, with the
        /// speed read last.
        /// </summary>
        public bool InOscilloscopeMode
        {
            get
            {
                return _inOscilloscopeMode;
            }
            set
            {
                _inOscilloscopeMode = value;
                RaiseOscilloscopeModeChanged(_osciSpeed);
            }
        }

        /// <summary>
        /// Timer handler, run on a thread pool thread once per timer start. It returns without
        /// polling when disconnected, leaving oscilloscope mode in that case, or while the baud
        /// rate is being switched. Otherwise it polls through RunOperation, which restarts the
        /// timer when a type is loaded; errors are only logged.
        /// </summary>
        private async void OnLifeCycleElapsed(object source, ElapsedEventArgs e)
        {
            try
            {
                _lifeCycle.Stop();

                if (_disconnectDevices)
                {
                    if (InOscilloscopeMode)
                    {
                        InOscilloscopeMode = false;
                    }

                    return;
                }

                if (_isReconnectingToDevice)
                {
                    return;
                }

                // In oscilloscope mode the tick interval drops to 10 ms.
                if (InOscilloscopeMode)
                {
                    if (_lifeCycle.Interval != 10)
                    {
                        _lifeCycle.Interval = 10;
                    }

                    await RunOperation(async () =>
                    {

                        Dictionary<string, string> signals = new Dictionary<string, string>();
                        ICommand parametersCommand = GetCommand(CommandType.OscilloscopUnitSignal);
                        List<string> parameters = parametersCommand.Statements.Select(x => x.ParameterName).ToList();
                        // The signal keys are removed first, so only this tick's answers count.
                        RemoveParametersFromReceivedAnswers(parameters);

                        // Sends the signal command when more than 5 s have passed since the last
                        // send, and otherwise only reads the buffer; MaxValue prevents sending.
                        // Example: after a send at 0 s, ticks up to 5 s only read, and the first
                        // tick after 5 s sends again.
                        if (_lastF8Sending < DateTime.MaxValue && _lastF8Sending.AddSeconds(5) < DateTime.Now)
                        {
                            signals = await SendAsync(parametersCommand);
                            _lastF8Sending = DateTime.Now;
                        }
                        else
                        {
                            signals = await ReadInputBuffer();
                        }

                        // A count of answers that differs from the number of signal keys counts as
                        // a lost connection. The keys are cleared and the status republished,
                        // which in oscilloscope mode disconnects when the map is empty.
                        if (signals.Count != parameters.Count())
                        {
                            RemoveParametersFromReceivedAnswers(parameters);
                            RaiseConnectionStateChanged(false);
                        }
                    });
                    // A disconnect during the tick is reported through
                    // DeviceDisconnectedInOscilloscopeMode.
                    if (_disconnectDevices)
                    {
                        RaiseDeviceDisconnectedInOscilloscopeMode();
                        return;
                    }
                }
                else
                {
                    // Outside oscilloscope mode the interval returns to the type's value, or 1000
                    // ms without a type, and the DeviceState command is polled in the same way.
                    if (_lifeCycle.Interval != (this._electronicType?.LifeCycleInterval ?? 1000))
                    {
                        _lifeCycle.Interval = this._electronicType?.LifeCycleInterval ?? 1000;
                    }
                    await RunOperation(async () =>
                    {
                        var command = this.GetCommand(CommandType.DeviceState);

                        List<string> parameters = command.Statements.Select(x => x.ParameterName).ToList();
                        RemoveParametersFromReceivedAnswers(parameters);

                        var receivedValues = await this.SendAsync(command);

                        if (receivedValues.Count != parameters.Count())
                        {
                            RemoveParametersFromReceivedAnswers(parameters);
                            RaiseConnectionStateChanged(false);
                        }
                    });
                }

            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        /// <summary>
        /// Names that are not present are skipped.
        /// </summary>
        private void RemoveParametersFromReceivedAnswers(List<string> parameterNames)
        {
            foreach (var parameter in parameterNames)
            {
                if (_receivedAnswers.ContainsKey(parameter))
                {
                    _receivedAnswers.Remove(parameter);
                }
            }
        }

        /// <summary>
        /// Builds and publishes the connection status. In oscilloscope mode the device counts as
        /// connected while the shared map is non-empty, and an empty map disconnects. Otherwise it
        /// needs an open port and either key "M" or a key matching the pattern below. Port,
        /// identity, error and state are then added. The event fires when Equals reports a change
        /// from the last status, and also whenever both "E2" and "E78" are present.
        /// </summary>
        private void RaiseConnectionStateChanged(bool connectionInterrupted)
        {
            StatusValuesChangedEventArgs statusArgs = new StatusValuesChangedEventArgs();
            var port = GetCurrentPort(false);

            if (InOscilloscopeMode)
            {
                statusArgs.IsConnected = _receivedAnswers.Count != 0;
                if (!statusArgs.IsConnected)
                {
                    Disconnect();
                }

            }
            else
            {
                Regex regex = new Regex("(ø)+(M)*");

                if (port != null && port.IsOpen)
                {
                    statusArgs.IsConnected = _receivedAnswers.ContainsKey("M") ||
                                             _receivedAnswers.Any(x => regex.IsMatch(x.Key));
                }
                else
                {
                    statusArgs.IsConnected = false;
                }
            }


            if (port != null)
            {
                statusArgs.ConnectedPortName = port.PortName;
                statusArgs.ConnectedPortSpeed = port.BaudRate;
            }

            if (_receivedAnswers.ContainsKey("M"))
            {
                statusArgs.ElectronicName = _receivedAnswers["M"];
            }

            if (_receivedAnswers.ContainsKey("V"))
            {
                statusArgs.ElectronicVersion = _receivedAnswers["V"];
            }

            this.SetDeviceErrorAndState(statusArgs);

            if (this.previousStatusValuesChangedEventArgs.Equals(statusArgs) == false
                || (_receivedAnswers.ContainsKey("E2") && _receivedAnswers.ContainsKey("E78")))
            {
                this.StatusValuesUpdated(this, statusArgs);
                this.previousStatusValuesChangedEventArgs = statusArgs;
            }
        }

        /// <summary>
        /// Percentage of the batch already sent: a total of 8 with 3 left gives 62.5, which
        /// Math.Round's default to-even rounding makes 62. It is also written to the console.
        /// </summary>
        public void UpdateParameterProgress(int parametersLeft)
        {
            if (_reportProgress)
            {
                double progress = ((double)_totalParameterCount - (double)parametersLeft) / _totalParameterCount * 100;
                progress = Math.Round(progress);
                Console.WriteLine("Count: " + _totalParameterCount + ", Left: " + parametersLeft + ", Percentage: " + progress);
                ParameterReadProgress?.Invoke(this, new IntValueEventArgs((int)progress));
            }
        }

        /// <summary>
        /// With "U15" present, state and error come from EnumTools.ExtractAndParseToEnum on that
        /// text, with 10 (12 for Pis modules) or 11 as the second argument and 1 as the third. They
        /// fall back to NotAvailable and Undefined, the error code reads "_U15_" plus the enum's
        /// number, and PasM and PasU modules report state "-1". This branch needs a loaded type.
        /// Otherwise "Y2" and "Y0" give the error and state, or "-1" when missing.
        /// </summary>
        private void SetDeviceErrorAndState(StatusValuesChangedEventArgs args)
        {
            if (_receivedAnswers.ContainsKey("U15"))
            {
                int type = 10;
                if (_electronicType.ModuleType == ModuleType.Pis)
                {
                    type = 12;
                }

                OffOnNA deviceState = EnumTools.ExtractAndParseToEnum<OffOnNA>(_receivedAnswers["U15"], type, 1) ?? OffOnNA.NotAvailable;

                U15ErrorState errorFault = EnumTools.ExtractAndParseToEnum<U15ErrorState>(_receivedAnswers["U15"], 11, 1) ?? U15ErrorState.Undefined;

                args.ErrorCode = $"_U15_{(int)errorFault}";
                args.DeviceState = $"{((int)deviceState)}";
                args.U15 = _receivedAnswers["U15"];
                if (_receivedAnswers.ContainsKey("U11"))
                {
                    args.U11 = _receivedAnswers["U11"];
                }

                if (_electronicType.ModuleType == ModuleType.PasM || _electronicType.ModuleType == ModuleType.PasU)
                {
                    args.DeviceState = "-1";
                }
            }
            else
            {
                if (_receivedAnswers.ContainsKey("Y2"))
                {
                    args.ErrorCode = _receivedAnswers["Y2"];
                }
                else
                {
                    args.ErrorCode = "-1";
                }

                if (_receivedAnswers.ContainsKey("Y0"))
                {
                    args.DeviceState = _receivedAnswers["Y0"];
                }
                else
                {
                    args.DeviceState = "-1";
                }
            }
        }

        private void RaiseEditedParameterValuesReceived(Dictionary<string, string> receivedCodes)
        {
            var args = new ParameterValuesEventArgs();
            args.ParameterValues = receivedCodes;
            this.EditedParameterValuesReceived(this, args);
        }

        /// <summary>
        /// Null clears listeners: the event then has null values and no names. Otherwise article
        /// name and serial number come from the shared map, or are "-".
        /// </summary>
        private void RaiseParameterValuesReceived(Dictionary<string, string> receivedCodes)
        {
            var args = new ParameterValuesEventArgs();
            args.ParameterValues = receivedCodes;

            if (receivedCodes != null)
            {
                args.ArticleName = this.GetResponse(_receivedAnswers, CommandType.ArticleName) ?? "-";
                args.SerialNumber = this.GetResponse(_receivedAnswers, CommandType.DeviceNumber) ?? "-";
            }

            this.ParameterValuesReceived(this, args);
        }

        private void RaiseCheckSumReceived(Dictionary<string, string> receivedCodes)
        {
            var args = new CheckSumEventArgs();

            args.Type = TryGetValue("M");
            args.Version = TryGetValue("V");
            // The checksum is the value of the last entry the dictionary enumerates.
            args.CheckSum = receivedCodes.Last().Value;

            this.CheckSumReceived(this, args);
        }

        private void RaiseParameterSetCheckSumReceived(Dictionary<string, string> receivedCodes)
        {
            var args = new CheckSumEventArgs();

            // CheckSumAble is set only when "u7" is missing, from the type's checksum flag,
            // together with a placeholder text.
            if (receivedCodes.ContainsKey("u7"))
            {
                args.CheckSum = receivedCodes["u7"];
            }
            else
            {
                args.CheckSumAble = this._electronicType.HasCheckSum;
                args.CheckSum = "- No checksum received -";
            }

            this.ParameterSetCheckSumReceived(this, args);
        }

        /// <summary>
        /// Null raises empty args so listeners clear. The analog value is the leading integer of
        /// its answer: "-12abc" gives "-12". The position answer must start with three
        /// underscore-separated integers: "5_-3_7" gives zero 5, A -3 and B 7, and without a match
        /// all three are empty.
        /// </summary>
        private void RaiseCalibrationDataReceived(Dictionary<string, string> receivedCodes, bool isCalibrationRunning)
        {
            var args = new CalibrationEventArgs();

            if (receivedCodes == null)
            {
                this.CalibrationDataReceived(this, args);
                return;
            }

            args.IsCalibrationRunning = isCalibrationRunning;

            //// Analog value
            args.AnalogValue = Regex.Match(GetResponse(receivedCodes, CommandType.ReadAnalogValue), "^-?\\d+").Value;

            //// Calibration position
            var matchCollection = Regex.Match(GetResponse(receivedCodes, CommandType.ReadCalibrationDataPosition),
                "^(-?\\d+)_(-?\\d+)_(-?\\d+)");
            args.CalibrationPosition = args.CalibrationPositionZero = matchCollection.Groups[1].Value;
            args.CalibrationPositionA = matchCollection.Groups[2].Value;
            args.CalibrationPositionB = matchCollection.Groups[3].Value;

            this.CalibrationDataReceived(this, args);
        }

        /// <summary>
        /// Null raises default args. A value stays int.MinValue when its answer is missing, but
        /// becomes 0 when the answer is present and not an integer, because int.TryParse sets its
        /// output to 0 on failure.
        /// </summary>
        private void RaiseMinMaxDataReceived(Dictionary<string, string> receivedCodes)
        {
            if (receivedCodes == null)
            {
                this.MinMaxDataReceived(this, new MinMaxEventArgs());
                return;
            }

            int valueTempMax = int.MinValue;
            int valuTempMin = int.MinValue;
            int valueInletMax = int.MinValue;
            int valueInletMin = int.MinValue;

            string response = GetResponse(receivedCodes, CommandType.MaxActualTemperature);
            if (response != null)
            {
                int.TryParse(response, out valueTempMax);
            }

            response = GetResponse(receivedCodes, CommandType.MinActualTemperature);
            if (response != null)
            {
                int.TryParse(response, out valuTempMin);
            }

            response = GetResponse(receivedCodes, CommandType.MaxActualInlet);
            if (response != null)
            {
                int.TryParse(response, out valueInletMax);
            }

            response = GetResponse(receivedCodes, CommandType.MinActualInlet);
            if (response != null)
            {
                int.TryParse(response, out valueInletMin);
            }

            this.MinMaxDataReceived(this, new MinMaxEventArgs(valuTempMin, valueTempMax, valueInletMin, valueInletMax));
        }

        /// <summary>
        /// With isProcessValueAble false, the event carries only that flag. Otherwise each field is
        /// filled from the shared map where its answer exists.
        /// </summary>
        private void RaiseProcessValuesReceived(bool isProcessValueAble = true)
        {
            var args = new ProcessValuesEventArgs();

            args.IsProcessValueAble = isProcessValueAble;

            if (args.IsProcessValueAble == false)
            {
                this.ProcessValueReceived(this, args);
                return;
            }

            var receivedCodes = new Dictionary<string, string>();

            string value = GetResponse(_receivedAnswers, CommandType.ActualTemperature);
            if (value != null)
            {
                args.TemperatureCurrent = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.ActualUnitRunHours);
            if (value != null)
            {
                args.Days = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.ActualUnitRunMinutes);
            if (value != null)
            {
                args.Minutes = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.ActualVoltage);
            if (value != null)
            {
                args.VoltageCurrent = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.ActualVoltageLoad);
            if (value != null)
            {
                args.LoadCurrent = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.ActualErrors);
            if (value != null)
            {
                args.ErrorCodes = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.TemperatureMax);
            if (value != null)
            {
                args.TemperatureMax_Min = value;
            }

            value = GetResponse(_receivedAnswers, CommandType.VoltageMax);
            if (value != null)
            {
                args.VoltageMax_ErrorCount = value;
            }

            this.ProcessValueReceived(this, args);
        }

        /// <summary>
        /// setToNull raises empty args; otherwise the args carry type and version, or "-" when
        /// missing.
        /// </summary>
        private void RaiseParameterSetsChanged(bool setToNull = false)
        {
            var args = new ParameterSetEventArgs();

            if (setToNull)
            {
                this.ParameterSetsChanged(this, args);
                return;
            }

            args.Type = this.TryGetValue("M");
            args.Version = this.TryGetValue("V");

            this.ParameterSetsChanged(this, args);
        }

        private void RaiseDataLoadingStarted()
        {
            this.DataLoadingStarted(this, null);
        }

        private void RaiseDataLoadingCompleted()
        {
            this.DataLoadingCompleted(this, new DataLoadingCompleteEventArgs(_electronicType, false));
        }

        private void RaiseElectronicTypeDoesNotExists(string type, string version)
        {
            var args = new ElectronicTypeEventArgs(type, version);
            this.ElectronicTypeDoesNotExists(this, args);
        }

        private void RaiseElectronicTypeIsNotActive(string type, string version)
        {
            var args = new ElectronicTypeEventArgs(type, version);
            this.ElectronicTypeIsNotActive(this, args);
        }

        /// <summary>
        /// Without a loaded type, the flags come from the defaults of a new ElectronicTypeModel.
        /// </summary>
        private void RaiseElectronicTypeOptionsChanged()
        {
            var model = this._electronicType ?? new ElectronicTypeModel();

            var args = new ElectronicTypeOptionsChangedEventArgs()
            {
                HasCalibration = model.HasCalibration,
                HasCheckSum = model.HasCheckSum,
                HasDisableValve = model.HasDisableValve,
                HasEnableValve = model.HasEnableValve,
                HasErrorAcknowledgment = model.HasErrorAcknowledgment,
                HasLoadFactorySettings = model.HasLoadFactorySettings,
                HasMinMax = model.HasMinMax,
                HasProcessValues = model.HasProcessValues,
                HasResetOperationHourCounter = model.HasResetOperationHourCounter,
                HasResetParameter = model.HasResetParameter,
                HasResetProcessValues = model.HasResetProcessValues,
                HasResetValve = model.HasResetValve,
                HasSaveParameter = model.HasSaveParameter,
                HasServiceFile = model.HasServiceFile
            };

            this.ElectronicTypeOptionsChanged(this, args);
        }

        /// <summary>
        /// The key doubles as the log format string, so "TypeReceived" with one argument logs just
        /// "TypeReceived", since it has no placeholder. Listeners get the key and the arguments
        /// unformatted.
        /// </summary>
        private void RaiseMessageOccurred(bool writeLog, string key, params object[] parameters)
        {
            if (writeLog)
            {
                switch (key)
                {
                    default:
                        Log(LogLevel.Info, key == null ? key : string.Format(key, parameters));
                        break;
                }
            }

            var args = new MessageEventArgs(key, parameters);

            this.MessageOccoured(this, args);
        }

        private void RaiseExceptionOccured(Exception exception)
        {
            this._logger.Error(exception, exception.Message);
            var args = new ExceptionEventArgs(exception);

            this.ExceptionOccured(this, args);
        }

        private void RaiseRegelkreisValuesReceived(Dictionary<string, string> receivedCodes)
        {
            var args = new RegelkreisEventArgs();
            args.ReceivedCodes = receivedCodes;
            this.RegelkreisValuesReceived(this, args);
        }

        private void RaiseDeviceDisconnectedInOscilloscopeMode()
        {
            DeviceDisconnectedInOscilloscopeMode(this, new EventArgs());
        }

        /// <summary>
        /// The raw bytes are passed with both extra constructor arguments set to 0.
        /// </summary>
        private void RaiseOscilloscopeValuesReceived(byte[] receivedValues)
        {
            var eventArgs = new OscilloscopeValuesEventArgs(receivedValues, 0, 0);
            OscilloscopeValuesReceived(this, eventArgs);
        }

        private void RaiseOscilloscopeModeChanged(int osciSpeed)
        {
            if (osciSpeed > 0)
            {
                OscilloscopeModeChanged(this, new OsciModeChangedTypeEventArgs(osciSpeed));
            }
            else
            {
                OscilloscopeModeChanged(this, null);
            }
        }

        #endregion

        /// <summary>
        /// Runs outside RunOperation, so the life-cycle poll is not stopped during the read.
        /// </summary>
        public async Task ReadAllParametersAsync()
        {
            await this.GetParameterValuesAsync();
            this.RaiseMessageOccurred(true, "DataLoadingCompleted");
            this.RaiseDataLoadingCompleted();
        }

        /// <summary>
        /// Switches the port to 115200 baud. Setting _lastF8Sending to MaxValue makes oscilloscope
        /// ticks only read from then on.
        /// </summary>
        public async Task SetDeviceBaudRate()
        {
            _isSwitchingBaudRate = true;
            _lastF8Sending = DateTime.MaxValue;
            await SetBaudRateAndReconnect(115200);
            _isSwitchingBaudRate = false;
        }

        /// <summary>
        /// Returns the port to 9600 baud and resets _lastF8Sending, so the next oscilloscope tick
        /// sends the signal command.
        /// </summary>
        public async Task UnsetDeviceBaudRate()
        {
            _isSwitchingBaudRate = true;
            _lastF8Sending = DateTime.MinValue;
            await SetBaudRateAndReconnect();
            _isSwitchingBaudRate = false;
        }

        /// <summary>
        /// Stops polling, closes the port, sets the rate (9600 when none is given), reopens the
        /// port and discards old input before restarting the timer. _isReconnectingToDevice holds
        /// off timer ticks meanwhile.
        /// </summary>
        private async Task SetBaudRateAndReconnect(int? baudRate = null)
        {
            _isReconnectingToDevice = true;
            _lifeCycle.Stop();
            if (_portList[_selectedPortIndex].IsOpen)
            {
                _portList[_selectedPortIndex].Close();
            }

            if (baudRate != null)
            {
                _portList[_selectedPortIndex].BaudRate = baudRate ?? _configBaudRates[0];
            }
            else
            {
                _portList[_selectedPortIndex].BaudRate = 9600;
            }

            for (int i = 0; i < 5; i++)
            {
                if (_portList[_selectedPortIndex].IsOpen)
                {
                    break;
                }

                _portList[_selectedPortIndex].Open();
            }
            _portList[_selectedPortIndex].DiscardInBuffer();
            _isReconnectingToDevice = false;
            _lifeCycle.Start();
        }

        /// <summary>
        /// Takes the first statement of the OscilloscopCurrentSpeed command and maps its text
        /// through GetOsciSpeed; a missing command or statement gives 0.
        /// </summary>
        public int GetDeviceOscilloscopeSpeed()
        {
            var speedParameter = this.GetCommand(CommandType.OscilloscopCurrentSpeed);

            return GetOsciSpeed(speedParameter?.Statements?.FirstOrDefault()?.Command ?? string.Empty);
        }
    }
}
