using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalraVia.Business.Hardware;
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Models;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.Terminalmode;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using JALVARIO;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Commands;
using ParameterModel = GalraVia.Models.Wpf.Parameters.ParameterModel;

namespace GalraVia.Business.Wpf
{
    /// <summary>
    /// The session state that every screen and facade shares: the open parameter file, the program
    /// mode and customer area, the connection state of the device and the events that tell the
    /// screens about the device. The communication facades feed it through the On... handlers.
    /// </summary>
    public class StateMachine
    {
        #region Fields

        private readonly IMainWindowFacade _mainWindowFacade;
        private readonly IDevicePageFacade _devicePageFacade;
        private readonly IOscilloscopeSettingsFacade _oscilloscopeSettingsFacade;
        private readonly IOscilloscopeFacade _oscilloscopeFacade;
        private readonly ITerminalmodeFacade _terminalmodeFacade;
        private readonly IChooseConnectedDevicesFacade _chooseConnectedDevicesFacade;
        private readonly IChooseFirmwareFacade _chooseFirmwareFacade;
        private readonly IFirmwareupdateOverlayFacade _firmwareupdateOverlayFacade;
        private readonly IParameterFacade _parameterFacade;
        private readonly INewParameterFileFacade _newParameterFileFacade;
        private readonly ICustomerAreaFacade _customerAreaFacade;
        private readonly IUpdatesFacade _updatesFacade;
        private readonly ElectronicTypeService _electronicTypeService;
        private readonly IUnitOfWorkFactory _unitOfWorkFactory;

        private readonly Dictionary<Type, WpfModel> _screenModels = new Dictionary<Type, WpfModel>();
        private readonly object _oscilloscopeLock = new object();

        private ParameterFile _parameterFile = NoFile();
        private ProgramMode _programMode = ProgramMode.Standard;
        private Dictionary<string, string> _receivedValues;
        private clsTMGIOLUSBIF20.ClsPortProcessData _inputData;
        private clsTMGIOLUSBIF20.ClsPortProcessData _outputData;
        private List<IOLinkFirmwareVersion> _availableVersions;

        private const int SerialFrameLength = 20;

        private OscilloscopeRecording _recording;
        private List<byte> _oscilloscopeBuffer = new List<byte>();

        #endregion

        #region Events

        public event EventHandler<ProgrammModeChangedEventArgs> ProgramModeChanged = delegate { };
        public event EventHandler DeviceDisconnected = delegate { };
        public event EventHandler DeviceDisconnectedInOscilloscopeMode = delegate { };
        public event EventHandler<ElectronicTypeEventArgs> DeviceNotFound = delegate { };
        public event EventHandler<EventArgs> IOLinkDeviceDisconnected = delegate { };
        public event EventHandler<EventArgs> IOLinkDataInputChanged = delegate { };
        public event EventHandler<EventArgs> IOLinkDataOutputChanged = delegate { };
        public event EventHandler<OsciModeChangedTypeEventArgs> OscilloscopeModeChanged = delegate { };
        public event EventHandler SignalGeneratorStateChanged = delegate { };
        public event EventHandler StatusValueChanged = delegate { };
        public event EventHandler<ProcessValuesEventArgs> ProcessValueReceived = delegate { };
        public event EventHandler<SaveParameterEventArgs> SaveParameter = delegate { };
        public event EventHandler FirmwarePasswordRequested = delegate { };

        #endregion

        public StateMachine(IMainWindowFacade mainWindowFacade, IDevicePageFacade devicePageFacade,
            IOscilloscopeSettingsFacade oscilloscopeSettingsFacade, IOscilloscopeFacade oscilloscopeFacade,
            ITerminalmodeFacade terminalmodeFacade, IChooseConnectedDevicesFacade chooseConnectedDevicesFacade,
            IChooseFirmwareFacade chooseFirmwareFacade, IFirmwareupdateOverlayFacade firmwareupdateOverlayFacade,
            IParameterFacade parameterFacade, INewParameterFileFacade newParameterFileFacade,
            ICustomerAreaFacade customerAreaFacade, IUpdatesFacade updatesFacade,
            ElectronicTypeService electronicTypeService, IUnitOfWorkFactory unitOfWorkFactory)
        {
            _mainWindowFacade = mainWindowFacade;
            _devicePageFacade = devicePageFacade;
            _oscilloscopeSettingsFacade = oscilloscopeSettingsFacade;
            _oscilloscopeFacade = oscilloscopeFacade;
            _terminalmodeFacade = terminalmodeFacade;
            _chooseConnectedDevicesFacade = chooseConnectedDevicesFacade;
            _chooseFirmwareFacade = chooseFirmwareFacade;
            _firmwareupdateOverlayFacade = firmwareupdateOverlayFacade;
            _parameterFacade = parameterFacade;
            _newParameterFileFacade = newParameterFileFacade;
            _customerAreaFacade = customerAreaFacade;
            _updatesFacade = updatesFacade;
            _electronicTypeService = electronicTypeService;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        #region State

        /// <summary>
        /// The open parameter file: the connected device's or one loaded from disk. Never null; an
        /// empty file stands for "nothing open".
        /// </summary>
        public ParameterFile ParameterFile
        {
            get { return _parameterFile; }
            set { _parameterFile = value ?? NoFile(); }
        }

        private static ParameterFile NoFile()
        {
            return new ParameterFile { Parameters = new List<ParameterModel>() };
        }

        /// <summary>
        /// Every change raises ProgramModeChanged, so screens and parameters follow the new mode.
        /// </summary>
        public ProgramMode ProgramMode
        {
            get { return _programMode; }
            set
            {
                if (_programMode == value)
                {
                    return;
                }
                _programMode = value;
                ProgramModeChanged(this, new ProgrammModeChangedEventArgs(value));
            }
        }

        public long? CustomerAreaId { get; set; }

        public bool IsDeviceConnected { get; set; }

        public IElectronicType ElectronicType { get; private set; }

        public FirmwareStatus FirmwareUpdateStatus { get; set; } = FirmwareStatus.NotAvailable;

        public bool DynamicParameterUpdate { get; private set; }

        public string ConnectedDevice_HW_ID_Key { get; set; }

        /// <summary>
        /// The firmware versions the update service offers for the connected device's hardware.
        /// </summary>
        public List<IOLinkFirmwareVersion> AvailableVersions
        {
            get
            {
                if (_availableVersions == null)
                {
                    _availableVersions = _updatesFacade.GetIOLinkVersions()
                        .Where(x => ConnectedDevice_HW_ID_Key == null || x.HW_ID_Key == ConnectedDevice_HW_ID_Key)
                        .ToList();
                }
                return _availableVersions;
            }
        }

        /// <summary>
        /// Process data written to the IO-Link device; byte 0 holds the control word bits D (0),
        /// H (1), M (2) and R (3).
        /// </summary>
        public clsTMGIOLUSBIF20.ClsPortProcessData InputData
        {
            get { return _inputData; }
            set
            {
                _inputData = value;
                IOLinkDataInputChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Process data read from the IO-Link device; byte 0 is the low byte of the status word:
        /// disabled (0), hold (1), active (2), ready (3).
        /// </summary>
        public clsTMGIOLUSBIF20.ClsPortProcessData OutputData
        {
            get { return _outputData; }
            set
            {
                _outputData = value;
                IOLinkDataOutputChanged(this, EventArgs.Empty);
            }
        }

        public bool IsControlBitDSet => IsBitSet(_inputData, 0);
        public bool IsControlBitHSet => IsBitSet(_inputData, 1);
        public bool IsControlBitMSet => IsBitSet(_inputData, 2);
        public bool IsControlBitRSet => IsBitSet(_inputData, 3);

        public bool IsDisabledButtonActive => IsBitSet(_outputData, 0);
        public bool IsHoldButtonActive => IsBitSet(_outputData, 1);
        public bool IsActiveButtonActive => IsBitSet(_outputData, 2);

        /// <summary>
        /// The device is still initialising while it does not report ready.
        /// </summary>
        public bool IsInitButtonActive => _outputData?.Data != null && !IsBitSet(_outputData, 3);

        /// <summary>
        /// The status word has no fault bit: the device's pending error event marks the fault.
        /// </summary>
        public bool IsFaultButtonActive => _outputData?.Data != null && !string.IsNullOrEmpty(ParameterFile.ErrorMessage);

        public bool IsSignalGeneratorRunning { get; private set; }
        public int Amplitude { get; set; }
        public int Offset { get; set; }
        public int Frequency { get; set; }
        public bool Invert { get; set; }

        public bool OscilloscopeTriggerReached { get; set; }
        public int OscilloscopeTriggerReachedAt { get; set; }
        public string SelectedMeasurementPoint3Name { get; set; }
        public string SelectedMeasurementPoint4Name { get; set; }

        public DeviceModelMode DeviceModelMode { get; private set; } = DeviceModelMode.Standard;

        private static bool IsBitSet(clsTMGIOLUSBIF20.ClsPortProcessData data, int bit)
        {
            return data?.Data != null && data.Data.Length > 0 && (data.Data[0] & (1 << bit)) != 0;
        }

        #endregion

        #region Screen models

        /// <summary>
        /// Returns the one model of the screen type, built by its facade on first use and
        /// refreshed from the open file on every later call.
        /// </summary>
        public T GetScreenModel<T>() where T : WpfModel, new()
        {
            lock (_screenModels)
            {
                WpfModel model;
                if (_screenModels.TryGetValue(typeof(T), out model))
                {
                    model = RunScreenFacade(model, false);
                }
                else
                {
                    model = RunScreenFacade(new T(), true);
                }
                _screenModels[typeof(T)] = model;
                return (T)model;
            }
        }

        public void RefreshScreenModel(DevicePageModel model)
        {
            _devicePageFacade.Refresh(model, ParameterFile, ProgramMode, this);
        }

        /// <summary>
        /// A closed screen drops its model, so the next screen of that type starts from a fresh
        /// one.
        /// </summary>
        public void RemoveViewModel(object viewModel)
        {
            var model = viewModel?.GetType().GetProperty("Model")?.GetValue(viewModel) as WpfModel;
            if (model == null)
            {
                return;
            }
            lock (_screenModels)
            {
                WpfModel held;
                if (_screenModels.TryGetValue(model.GetType(), out held) && ReferenceEquals(held, model))
                {
                    _screenModels.Remove(model.GetType());
                }
            }
        }

        private WpfModel RunScreenFacade(WpfModel model, bool init)
        {
            switch (model)
            {
                case MainScreenModel m:
                    // The start page names the connected device by its electronic type.
                    if (ParameterFile.IsConnected && ElectronicType != null)
                    {
                        m.ConnectedDeviceId = ElectronicType.Id;
                    }
                    return init ? _mainWindowFacade.InitModel(m, ParameterFile, ProgramMode, this) : _mainWindowFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case DevicePageModel m:
                    return init ? _devicePageFacade.InitModel(m, ParameterFile, ProgramMode, this) : _devicePageFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case OscilloscopeSettingsModel m:
                    return init ? _oscilloscopeSettingsFacade.InitModel(m, ParameterFile, ProgramMode, this) : _oscilloscopeSettingsFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case OscilloscopeModel m:
                    return init ? _oscilloscopeFacade.InitModel(m, ParameterFile, ProgramMode, this) : _oscilloscopeFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case TerminalmodeModel m:
                    return init ? _terminalmodeFacade.InitModel(m, ParameterFile, ProgramMode, this) : _terminalmodeFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case ChooseConnectedDevicesModel m:
                    return init ? _chooseConnectedDevicesFacade.InitModel(m, ParameterFile, ProgramMode, this) : _chooseConnectedDevicesFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case ChooseFirmwareModel m:
                    return init ? _chooseFirmwareFacade.InitModel(m, ParameterFile, ProgramMode, this) : _chooseFirmwareFacade.Refresh(m, ParameterFile, ProgramMode, this);
                case FirmwareupdateOverlayModel m:
                    return init ? _firmwareupdateOverlayFacade.InitModel(m, ParameterFile, ProgramMode, this) : _firmwareupdateOverlayFacade.Refresh(m, ParameterFile, ProgramMode, this);
                default:
                    return model;
            }
        }

        /// <summary>
        /// Refreshes the models of the screens that are open, after the file or the connection
        /// changed.
        /// </summary>
        private void RefreshScreenModels()
        {
            lock (_screenModels)
            {
                foreach (var type in _screenModels.Keys.ToList())
                {
                    _screenModels[type] = RunScreenFacade(_screenModels[type], false);
                }
            }
        }

        #endregion

        #region Parameter groups and file operations

        /// <summary>
        /// The name of the open file's parameter group for the control type, or null when the file
        /// has no such group.
        /// </summary>
        public string GetParameterGroupName(ControlType controlType)
        {
            return GetParameterGroup(controlType)?.Name;
        }

        public bool ParameterGroupExists(ControlType controlType)
        {
            return GetParameterGroup(controlType) != null;
        }

        private ParameterGroupModel GetParameterGroup(ControlType controlType)
        {
            return ParameterFile.Parameters
                .Select(x => x.ParameterGroup)
                .FirstOrDefault(x => x != null && x.ControlType == controlType);
        }

        public List<ParameterModel> GetParametersForStartPage()
        {
            return ParameterFile.Parameters?.Where(x => x.ShowInSettings).ToList() ?? new List<ParameterModel>();
        }

        public List<GalraVia.Entities.CustomerArea> GetCustomerAreas()
        {
            return _customerAreaFacade.GetCustomerAreas(ParameterFile.Parameters?.Select(x => x.ID).ToList() ?? new List<long>());
        }

        public IOLinkFirmwareVersion GetNewestVersion()
        {
            return AvailableVersions.OrderByDescending(x => x.VersionNo).FirstOrDefault();
        }

        public void ChangeDeviceModelMode(DeviceModelMode deviceModelMode)
        {
            DeviceModelMode = deviceModelMode;
        }

        public void SwitchDynamicParameterUpdate()
        {
            DynamicParameterUpdate = !DynamicParameterUpdate;
        }

        /// <summary>
        /// A parameter was edited on a screen: the device diagrams redraw from the new values.
        /// </summary>
        public void TriggerParameterChanged(object sender, EventArgs e)
        {
            StatusValueChanged(this, EventArgs.Empty);
        }

        public int GetDeviceOscilloscopeSpeed()
        {
            return CommunicationFacadeSwitcher.CommunicationFacade.GetDeviceOscilloscopeSpeed();
        }

        public void SetCurrentLoadingStep(string step)
        {
            BusyIndicator.UpdateInformation(step, 0);
        }

        /// <summary>
        /// A new file for the device code and firmware, filled with the database defaults. It
        /// becomes the open file.
        /// </summary>
        public ParameterFile CreateParameterFile(string deviceCode, Firmware firmware, FileInfo fileInfo)
        {
            ParameterFile = _newParameterFileFacade.CreateNewParameterFile(deviceCode, firmware, fileInfo, this);
            AttachParameters();
            RefreshScreenModels();
            return ParameterFile;
        }

        public void CreateXlsxReport(ParameterFile parameterFile, Language language, FileInfo fileInfo)
        {
            _parameterFacade.CreateXlsxReport(parameterFile, language, fileInfo);
        }

        public void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> fileData, string deviceCode, Firmware firmware, bool isDeviceConnected)
        {
            _parameterFacade.FillParametersByDB(parameterFile, fileData, deviceCode, firmware, this, null, isDeviceConnected);
        }

        /// <summary>
        /// Reads a .pxdx or .pxd file without opening it; null when it cannot be read.
        /// </summary>
        public ParameterFile ReadParameterFileContents(string fileName)
        {
            try
            {
                return _newParameterFileFacade.ReadParameterFileContents(fileName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Loads the chosen sections of a read file. With a device connected the values go into the
        /// device's file as edits, to be sent to the device, and the chosen error reactions with
        /// them; otherwise the read file becomes the open file. The file is added to the recent
        /// files when asked.
        /// </summary>
        public void LoadParameterFile(List<LoadParameterFileSettings> dataToLoad, ParameterFile candidate, bool addToRecentFiles, FileInfo fileInfo)
        {
            if (IsDeviceConnected && ParameterFile.IsConnected)
            {
                _parameterFacade.FillParametersOnline(candidate.FileDataParameter, ParameterFile,
                    CommunicationFacadeSwitcher.ParameterValueConverterSet, ProgramMode, dataToLoad);
                // No choice means everything, as in the facade's FilterParameters.
                bool IsChosen(ParameterFileDataEnum section) => dataToLoad == null || dataToLoad.Any(x => x.ParameterFileData == section && x.IsSelected);
                if (IsChosen(ParameterFileDataEnum.Errorreactions))
                {
                    ParameterFile.FileErrorReactions = candidate.FileErrorReactions;
                }
                if (IsChosen(ParameterFileDataEnum.ProductionErrorReactions))
                {
                    ParameterFile.FileProductionErrorReactions = candidate.FileProductionErrorReactions;
                }
            }
            else
            {
                candidate.Filename = fileInfo;
                ParameterFile = candidate;
                AttachParameters();
            }

            if (addToRecentFiles)
            {
                _newParameterFileFacade.AddRecentParameterFile(candidate, fileInfo, _newParameterFileFacade.LoadRecentParameterFiles().ToList());
            }
            RefreshScreenModels();
        }

        /// <summary>
        /// Reads a .linx file with its parameters filled from the catalogue; null when it cannot be read.
        /// </summary>
        public ParameterFile LoadLinearizationFile(string fileName, bool isOnline)
        {
            try
            {
                var linearizationFile = _newParameterFileFacade.LoadLinearizationFile(fileName);
                FillParametersByDB(linearizationFile, linearizationFile.FileDataParameter, linearizationFile.DeviceCode, linearizationFile.Firmware, isOnline);
                return linearizationFile;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The parameters follow the program mode; an edit of a dynamic parameter is written to the
        /// device at once while dynamic parameter update is on.
        /// </summary>
        private void AttachParameters()
        {
            foreach (var parameter in ParameterFile.Parameters)
            {
                parameter.PropertyChanged -= OnParameterPropertyChanged;
                parameter.PropertyChanged += OnParameterPropertyChanged;
                ProgramModeChanged -= parameter.OnProgrammModeChanged;
                ProgramModeChanged += parameter.OnProgrammModeChanged;
            }
        }

        private void OnParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var parameter = sender as ParameterModel;
            if (e.PropertyName == nameof(ParameterModel.Value) && parameter != null && parameter.IsDynamic && DynamicParameterUpdate && IsDeviceConnected)
            {
                SaveParameter(this, new SaveParameterEventArgs(parameter));
            }
        }

        #endregion

        #region Device events

        /// <summary>
        /// A device answered the search: it is listed in the device chooser.
        /// </summary>
        public void OnElectronicTypeFound(object sender, ElectronicTypeEventArgs e)
        {
            AddConnectedDevice(e, false);
        }

        public void OnElectronicTypeDoesNotExists(object sender, ElectronicTypeEventArgs e)
        {
            OnUnknownDevice(e);
        }

        public void OnElectronicTypeIsNotActive(object sender, ElectronicTypeEventArgs e)
        {
            OnUnknownDevice(e);
        }

        /// <summary>
        /// A search names the port it met the device at: the device is listed as unknown and the
        /// search goes on. A connect that meets it has not found its device.
        /// </summary>
        private void OnUnknownDevice(ElectronicTypeEventArgs e)
        {
            if (e.Port != null)
            {
                AddConnectedDevice(e, true);
            }
            else
            {
                DeviceNotFound(this, e);
            }
        }

        private void AddConnectedDevice(ElectronicTypeEventArgs e, bool isUnknown)
        {
            var model = GetScreenModel<ChooseConnectedDevicesModel>();
            model.ConnectedDevices.Add(new ConnectedDevice
            {
                Moduletype = e.Type,
                Firmware = e.Version,
                Designation = e.Designation,
                SerialNumber = e.SerialNumber,
                ConnectedAtPort = e.Port,
                ConnectedBaudRate = e.BaudRate,
                DeviceId = e.DeviceId,
                VendorId = e.VendorId,
                IOLinkPort = e.IOLinkPort,
                IsUnknownDevice = isUnknown
            });
        }

        public void OnElectronicTypeOptionsChanged(object sender, ElectronicTypeOptionsChangedEventArgs e)
        {
        }

        public void OnDataLoadingStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The values the device sent. A connected file takes them at once; on a new connection
        /// they are kept until loading completes and the file is built.
        /// </summary>
        public void OnParameterValuesReceived(object sender, ParameterValuesEventArgs e)
        {
            if (e.ParameterValues == null)
            {
                return;
            }
            _receivedValues = e.ParameterValues;
            if (IsDeviceConnected && ParameterFile.IsConnected)
            {
                TakeDeviceValues(e.ParameterValues);
            }
        }

        /// <summary>
        /// The device echoed written values: they are now the loaded values. A parameter whose
        /// write the device refused is marked with the device's error.
        /// </summary>
        public void OnEditedParameterValuesReceived(object sender, ParameterValuesEventArgs e)
        {
            if (e.ParameterValues != null && ParameterFile.IsConnected)
            {
                TakeDeviceValues(e.ParameterValues);
                foreach (var parameter in ParameterFile.Parameters.Where(x => e.ParameterErrors?.ContainsKey(x.Name) == true))
                {
                    parameter.Error = e.ParameterErrors[parameter.Name];
                }
            }
            StatusValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// What the device holds becomes the value and the loaded value of each parameter it
        /// answered for, so a refused write shows the value the device kept.
        /// </summary>
        private void TakeDeviceValues(IDictionary<string, string> values)
        {
            ParameterFile.AcceptValues(values, true);
            foreach (var parameter in ParameterFile.Parameters.Where(x => values.ContainsKey(x.Name)))
            {
                parameter.Init(new KeyValuePair<string, string>(parameter.Name, values[parameter.Name]),
                    CommunicationFacadeSwitcher.ParameterValueConverterSet, true, ProgramMode);
            }
        }

        /// <summary>
        /// The device is identified and read: on a new connection its parameter file is built from
        /// the catalogue and the device's values and becomes the open file.
        /// </summary>
        public void OnDataLoadingCompleted(object sender, DataLoadingCompleteEventArgs e)
        {
            if (e?.ElectronicType != null && (!IsDeviceConnected || !ParameterFile.IsConnected))
            {
                ElectronicType = e.ElectronicType;
                ParameterFile = CreateConnectedParameterFile(e.ElectronicType);
                AttachParameters();
                IsDeviceConnected = true;
                _availableVersions = null;
            }
            RefreshScreenModels();
            StatusValueChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Completion of a repeated read of all parameters.
        /// </summary>
        public void DataLoadingCompleted(object sender, EventArgs e)
        {
            RefreshScreenModels();
            StatusValueChanged(this, EventArgs.Empty);
        }

        private ParameterFile CreateConnectedParameterFile(IElectronicType electronicType)
        {
            var isIOLink = !CommunicationFacadeSwitcher.IsSerialCommunication;
            var parameterFile = new ParameterFile
            {
                IsConnected = true,
                IsIOLinkDevice = isIOLink
            };
            using (var unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                var entity = _electronicTypeService.LoadElectronicType(unitOfWork, electronicType.Id);
                if (entity != null)
                {
                    parameterFile.DeviceCode = entity.Code;
                    parameterFile.Module = new Module { ModuleType = entity.ModuleType };
                    Version version;
                    if (isIOLink)
                    {
                        // IO-Link types keep the device id as code and the vendor id as version.
                        parameterFile.DeviceId = int.Parse(entity.Code);
                        parameterFile.VendorId = int.Parse(entity.Version);
                    }
                    else if (Version.TryParse(entity.Version, out version))
                    {
                        parameterFile.Firmware = new Firmware { Version = version };
                    }
                }
            }
            _parameterFacade.FillParametersByDB(parameterFile, _receivedValues ?? new Dictionary<string, string>(),
                electronicType.Id, this, null, true, CommunicationFacadeSwitcher.ParameterValueConverterSet);
            return parameterFile;
        }

        /// <summary>
        /// The device's state poll. A device that no longer answers is disconnected. A new error
        /// code raises IOLinkDataOutputChanged, on which the device page re-reads its fault lamp.
        /// </summary>
        public void OnStatusValuesUpdated(object sender, StatusValuesChangedEventArgs e)
        {
            if (!e.IsConnected)
            {
                if (IsDeviceConnected)
                {
                    SetDisconnected(e.IsIOLinkDevice);
                }
                return;
            }
            ParameterFile.DeviceState = e.DeviceState;
            var isErrorChanged = ParameterFile.ErrorMessage != e.ErrorCode;
            ParameterFile.ErrorMessage = e.ErrorCode;
            ParameterFile.ConnectedComPort = e.ConnectedPortName;
            ParameterFile.ConnectedBaudRate = e.ConnectedPortSpeed;
            if (!string.IsNullOrEmpty(e.HW_ID_Key))
            {
                ConnectedDevice_HW_ID_Key = e.HW_ID_Key;
            }
            if (isErrorChanged)
            {
                IOLinkDataOutputChanged(this, EventArgs.Empty);
            }
            StatusValueChanged(this, EventArgs.Empty);
        }

        private void SetDisconnected(bool isIOLinkDevice)
        {
            IsDeviceConnected = false;
            ParameterFile.IsConnected = false;
            ElectronicType = null;
            RefreshScreenModels();
            DeviceDisconnected(this, EventArgs.Empty);
            if (isIOLinkDevice)
            {
                IOLinkDeviceDisconnected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The IO-Link device was lost.
        /// </summary>
        public void OnIOLinkDeviceDisconnected(object sender, EventArgs e)
        {
            if (IsDeviceConnected)
            {
                SetDisconnected(true);
            }
        }

        /// <summary>
        /// Progress of an IO-Link firmware update, shown in the update overlay. A finished update
        /// offers OK, a failed one retry and cancel; the password step asks for the firmware
        /// password and offers retry and cancel too.
        /// </summary>
        public void OnFWUpdateStatusUpdated(object sender, FWUpdateStatusUpdatedEventArgs e)
        {
            var status = e.UpdateStatus ?? new clsTMGIOLUSBIF20.clsFwUpdateStatus();
            var updateStatus = new IOLinkFirmwareUpdateStatus
            {
                ExecutedState = status.executedState.ToString(),
                ExecutedStateValue = status.executedState,
                NextState = status.nextState.ToString(),
                BlobReturnValue = status.blobReturnValue.ToString(),
                DllReturnValue = status.dllReturnValue.ToString(),
                ErrorCode = status.errorCode.ToString(),
                AdditionalCode = status.additionalCode.ToString(),
                UpdateReturnValue = e.UpdateReturnValue.ToString(),
                PercentComplete = e.PercentComplete
            };
            var model = GetScreenModel<FirmwareupdateOverlayModel>();
            if (!model.UpdateStatusses.Any(x => x.Equals(updateStatus)))
            {
                model.UpdateStatusses.Add(updateStatus);
            }
            model.CurrentPercentageNumber = e.PercentComplete;
            model.CurrentUpdateStatus = updateStatus.ExecutedState;

            bool failed = updateStatus.UnifiedReturnValue != "OK" || status.executedState == clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_ERROR;
            bool finished = !failed && status.nextState == clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE
                && status.executedState != clsTMGIOLUSBIF20.eFwUpdateState.FWUPDATE_STATE_IDLE;
            model.ErrorHasOccured = failed;
            model.ErrorMessage = failed ? updateStatus.UnifiedReturnValue : string.Empty;
            model.ErrorStep = failed ? updateStatus.ExecutedState : string.Empty;
            model.RetryButtonVisible = failed || e.RequestPassword;
            model.CancelButtonVisible = failed || e.RequestPassword;
            model.OkButtonVisible = finished;
            if (finished)
            {
                FirmwareUpdateStatus = FirmwareStatus.UpToDate;
            }
            if (e.RequestPassword)
            {
                FirmwarePasswordRequested(this, EventArgs.Empty);
            }
        }

        public void OnCalibrationDataReceived(object sender, CalibrationEventArgs e)
        {
        }

        public void OnMinMaxDataReceived(object sender, MinMaxEventArgs e)
        {
        }

        public void OnProcessValueReceived(object sender, ProcessValuesEventArgs e)
        {
            ProcessValueReceived(this, e);
        }

        public void OnParameterSetsChanged(object sender, ParameterSetEventArgs e)
        {
        }

        public void OnMessageOccoured(object sender, MessageEventArgs e)
        {
        }

        public void OnExceptionOccured(object sender, ExceptionEventArgs e)
        {
        }

        public void OnCheckSumReceived(object sender, CheckSumEventArgs e)
        {
        }

        public void OnParameterSetCheckSumReceived(object sender, CheckSumEventArgs e)
        {
        }

        public void OnRegelkreisValuesReceived(object sender, RegelkreisEventArgs e)
        {
        }

        public void UpdateParameterReadProgress(object sender, IntValueEventArgs e)
        {
            BusyIndicator.UpdatePercentage(e.Value);
        }

        public void OnSignalGeneratorRunning(object sender, DoWorkEventArgs e)
        {
            IsSignalGeneratorRunning = true;
            SignalGeneratorStateChanged(this, EventArgs.Empty);
        }

        public void OnSignalGeneratorCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            IsSignalGeneratorRunning = false;
            SignalGeneratorStateChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Oscilloscope

        public void StartAutoOscilloscope(OscilloscopeModes mode,
            IList<double?> channel1, IList<double?> channel2, IList<double?> channel3, IList<double?> channel4,
            IList<double?> digital1, IList<double?> digital2, IList<double?> digital3, IList<double?> digital4,
            IList<double?> digital5, IList<double?> digital6, IList<double?> digital7, IList<double?> digital8,
            IList<double?> digital9, IList<double?> digital10, IList<double?> digital11, IList<double?> digital12,
            IList<double?> digital13, IList<DateTime> timestamps)
        {
            StartRecording(new OscilloscopeRecording(mode,
                new[] { channel1, channel2, channel3, channel4 },
                new[] { digital1, digital2, digital3, digital4, digital5, digital6, digital7, digital8, digital9, digital10, digital11, digital12, digital13 },
                timestamps));
        }

        /// <summary>
        /// Records for the measurement time in seconds, then calls timeIsUp once.
        /// </summary>
        public void StartTimedOscilloscope(OscilloscopeModes mode,
            IList<double?> channel1, IList<double?> channel2, IList<double?> channel3, IList<double?> channel4,
            IList<double?> digital1, IList<double?> digital2, IList<double?> digital3, IList<double?> digital4,
            IList<double?> digital5, IList<double?> digital6, IList<double?> digital7, IList<double?> digital8,
            IList<double?> digital9, IList<double?> digital10, IList<double?> digital11, IList<double?> digital12,
            IList<double?> digital13, IList<DateTime> timestamps, Action timeIsUp, int measurementTime)
        {
            // A timed recording has no trigger: its window starts at the first sample.
            OscilloscopeTriggerReachedAt = 0;
            StartRecording(new OscilloscopeRecording(mode,
                new[] { channel1, channel2, channel3, channel4 },
                new[] { digital1, digital2, digital3, digital4, digital5, digital6, digital7, digital8, digital9, digital10, digital11, digital12, digital13 },
                timestamps)
            {
                TimeIsUp = timeIsUp,
                EndTime = DateTime.Now.AddSeconds(measurementTime)
            });
        }

        /// <summary>
        /// Records into the trigger buffers; after every sample checkTrigger looks for the trigger
        /// and, once OscilloscopeTriggerReached is set, triggerReached takes the window.
        /// </summary>
        public void StartTriggeredOscilloscope(OscilloscopeModes mode,
            IList<double?> channel1, IList<double?> channel2, IList<double?> channel3, IList<double?> channel4,
            IList<double?> digital1, IList<double?> digital2, IList<double?> digital3, IList<double?> digital4,
            IList<double?> digital5, IList<double?> digital6, IList<double?> digital7, IList<double?> digital8,
            IList<double?> digital9, IList<double?> digital10, IList<double?> digital11, IList<double?> digital12,
            IList<double?> digital13, IList<DateTime> timestamps, Action triggerReached, Action checkTrigger)
        {
            OscilloscopeTriggerReached = false;
            OscilloscopeTriggerReachedAt = 0;
            StartRecording(new OscilloscopeRecording(mode,
                new[] { channel1, channel2, channel3, channel4 },
                new[] { digital1, digital2, digital3, digital4, digital5, digital6, digital7, digital8, digital9, digital10, digital11, digital12, digital13 },
                timestamps)
            {
                TriggerReached = triggerReached,
                CheckTrigger = checkTrigger
            });
        }

        /// <summary>
        /// Sets up the recording only; the screen starts the device once the measurement points are sent.
        /// </summary>
        private void StartRecording(OscilloscopeRecording recording)
        {
            lock (_oscilloscopeLock)
            {
                _recording = recording;
                _oscilloscopeBuffer.Clear();
            }
        }

        /// <summary>
        /// Cuts the stream into frames and appends each frame's values to the recording. A serial
        /// frame has 20 bytes: setpoint, actual value, the two measurement points and nine digital
        /// signals. An IO-Link frame is the process data out and in: target, actual value, the two
        /// channels, and the control and status word bits.
        /// </summary>
        public void OnOscilloscopeValuesReceived(object sender, OscilloscopeValuesEventArgs e)
        {
            lock (_oscilloscopeLock)
            {
                if (_recording == null || e.ChannelValues == null)
                {
                    return;
                }
                int frameLength = e.PdiLength > 0 ? e.PdoLength + e.PdiLength : SerialFrameLength;
                _oscilloscopeBuffer.AddRange(e.ChannelValues);
                while (_oscilloscopeBuffer.Count >= frameLength && _recording != null)
                {
                    byte[] frame = _oscilloscopeBuffer.Take(frameLength).ToArray();
                    _oscilloscopeBuffer.RemoveRange(0, frameLength);
                    if (e.PdiLength > 0)
                    {
                        var data = new IOLinkOscilloscopeDataModel(frame);
                        AddFrame(new double?[] { data.TargetValue, data.ActualValue, data.Ch1, data.Ch2 },
                            new[] { data.CWDisable, data.CWHold, data.CWActive, data.CWResetFault, data.SWDisable, data.SWHold, data.SWHActive,
                                data.SWHReady, data.SWControl, data.SWRamping, data.SWHWEnable, data.SWUBHBridge, data.SWPosOK });
                    }
                    else
                    {
                        var data = new OscilloscopeDataModel { DataBlock = frame };
                        AddFrame(new double?[] { data.CMD1, data.CMD2, data.MonA, data.MonB },
                            new[] { data.S1, data.S2, data.S3, data.S4, data.S9, data.S10, data.LED, data.Enabled, data.Error });
                    }
                }
            }
        }

        private void AddFrame(double?[] analog, bool[] digital)
        {
            var recording = _recording;
            recording.Add(analog, digital);

            // The calls that end a recording run off the receiving thread: the screen stops the
            // device from within them, which waits for the line this thread holds.
            if (recording.TimeIsUp != null && DateTime.Now >= recording.EndTime)
            {
                _recording = null;
                Task.Run(recording.TimeIsUp);
            }
            else if (recording.CheckTrigger != null)
            {
                recording.CheckTrigger();
                if (OscilloscopeTriggerReached)
                {
                    if (recording.Mode != OscilloscopeModes.Normal)
                    {
                        _recording = null;
                        Task.Run(recording.TriggerReached);
                    }
                    else
                    {
                        recording.TriggerReached();
                    }
                }
            }
        }

        /// <summary>
        /// The device changed its oscilloscope mode (started or stopped streaming).
        /// </summary>
        public void OnOscilloscopeModeChanged(object sender, OsciModeChangedTypeEventArgs e)
        {
            if (!CommunicationFacadeSwitcher.CommunicationFacade.IsOscilloscopeActive())
            {
                lock (_oscilloscopeLock)
                {
                    _recording = null;
                }
            }
            OscilloscopeModeChanged(this, e);
        }

        public void OnDeviceDisconnectedInOscilloscopeMode(object sender, EventArgs e)
        {
            lock (_oscilloscopeLock)
            {
                _recording = null;
            }
            DeviceDisconnectedInOscilloscopeMode(this, e);
        }

        /// <summary>
        /// The series one recording writes into.
        /// </summary>
        private class OscilloscopeRecording
        {
            private readonly IList<double?>[] _analog;
            private readonly IList<double?>[] _digital;
            private readonly IList<DateTime> _timestamps;

            public OscilloscopeRecording(OscilloscopeModes mode, IList<double?>[] analog, IList<double?>[] digital, IList<DateTime> timestamps)
            {
                Mode = mode;
                _analog = analog;
                _digital = digital;
                _timestamps = timestamps;
            }

            public OscilloscopeModes Mode { get; }
            public Action TimeIsUp { get; set; }
            public DateTime EndTime { get; set; }
            public Action TriggerReached { get; set; }
            public Action CheckTrigger { get; set; }

            public void Add(double?[] analog, bool[] digital)
            {
                for (int i = 0; i < _analog.Length; i++)
                {
                    _analog[i]?.Add(analog[i]);
                }
                for (int i = 0; i < _digital.Length; i++)
                {
                    _digital[i]?.Add(i < digital.Length ? (digital[i] ? 1 : 0) : (double?)null);
                }
                _timestamps?.Add(DateTime.Now);
            }
        }

        #endregion
    }
}
