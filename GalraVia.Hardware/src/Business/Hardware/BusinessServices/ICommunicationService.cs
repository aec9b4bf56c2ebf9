/*
 * Callers drive one device connection through these members, and most results come back as events
 * rather than return values. SearchDevices reports what it finds through the ElectronicType
 * events. Start reports loading through DataLoadingStarted, ParameterValuesReceived and
 * DataLoadingCompleted. The IO-Link implementation raises events from timers and Task.Run, so
 * handlers can run off the caller's thread.
 */
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GalraVia.Business.Hardware.BusinessServices
{
    /// <summary>
    /// A connection to one device: search and start, the device operations the facades call, and
    /// the events through which the results arrive.
    /// </summary>
    public interface ICommunicationService
    {
        /// <summary>
        /// Raised after SendEditedParameter with the value read back, kept apart from full reads.
        /// </summary>
        event EventHandler<ParameterValuesEventArgs> EditedParameterValuesReceived;
        event EventHandler<ParameterValuesEventArgs> ParameterValuesReceived;
        event EventHandler<StatusValuesChangedEventArgs> StatusValuesUpdated;
        event EventHandler<EventArgs> DataLoadingStarted;
        event EventHandler<DataLoadingCompleteEventArgs> DataLoadingCompleted;
        event EventHandler<CalibrationEventArgs> CalibrationDataReceived;
        event EventHandler<MinMaxEventArgs> MinMaxDataReceived;
        event EventHandler<ProcessValuesEventArgs> ProcessValueReceived;
        event EventHandler<ParameterSetEventArgs> ParameterSetsChanged;
        event EventHandler<MessageEventArgs> MessageOccoured;
        event EventHandler<ExceptionEventArgs> ExceptionOccured;
        event EventHandler<CheckSumEventArgs> CheckSumReceived;
        event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived;
        event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived;
        event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists;
        event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive;
        event EventHandler<ElectronicTypeEventArgs> ElectronicTypeFound;
        event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged;
        event EventHandler<OscilloscopeValuesEventArgs> OscilloscopeValuesReceived;
        /// <summary>
        /// In the IO-Link implementation, carries the sample time in milliseconds on start and 0 on
        /// stop.
        /// </summary>
        event EventHandler<OsciModeChangedTypeEventArgs> OscilloscopeModeChanged;
        event EventHandler<EventArgs> DeviceDisconnectedInOscilloscopeMode;
        /// <summary>
        /// A percentage computed as (i+1)*100/count, so the 2nd of 4 parameters gives 50.
        /// </summary>
        event EventHandler<IntValueEventArgs> ParameterReadProgress;

        bool InOscilloscopeMode { get; }

        /// <summary>
        /// The IO-Link implementation ignores these names and scans every port of the first USB
        /// master.
        /// </summary>
        void SearchDevices(IList<string> ports);

        /// <summary>
        /// The IO-Link implementation casts this to IOLinkConnectionParameter, so the concrete type
        /// must match.
        /// </summary>
        void Start(IConnectionParameter connectionParameter);

        void Disconnect();

        Task<string> SendCommand(string command);

        void SendEditedParameter(IParameter model, IList<IStatement> statements);

        void LoadFactorySettings();

        void ErrorAcknowledgment();

        void SaveParameter();

        void RefreshProcessValues();

        void StartOscilloscope(bool changeBaudRate);

        void StopOscilloscope();

        int GetDeviceOscilloscopeSpeed();

        void EnableValve();

        void DisableValve();

        Task ReadAllParametersAsync();

        void ReadAllParametersInList(List<string> parameterIdList);
    }
}
