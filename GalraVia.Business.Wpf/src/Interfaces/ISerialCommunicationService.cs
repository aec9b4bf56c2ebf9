/*
 * Declares the serial link to a device: connecting to a port, searching for devices, reading and
 * writing single parameters or whole parameter files, controlling the oscilloscope and signal
 * generator, and acknowledging errors. Results of longer operations, such as checksums, loading
 * start and completion, received service files and exceptions, arrive through events rather than
 * return values.
 */
using GalraVia.Business.Hardware.BusinessServices;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Hardware.Interfaces;
using GalraVia.Models.Wpf.Parameters;
using System;
using System.Threading.Tasks;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface ISerialCommunicationService
    {
        event EventHandler<CheckSumEventArgs> CheckSumReceived;
        event EventHandler<CheckSumEventArgs> ParameterSetCheckSumReceived;
        event EventHandler<ElectronicTypeEventArgs> ElectronicTypeDoesNotExists;
        event EventHandler<ElectronicTypeEventArgs> ElectronicTypeIsNotActive;
        event EventHandler<ElectronicTypeOptionsChangedEventArgs> ElectronicTypeOptionsChanged;
        event EventHandler<EventArgs> DataLoadingCompleted;
        event EventHandler<EventArgs> DataLoadingStarted;
        event EventHandler<ExceptionEventArgs> ExceptionOccured;
        event EventHandler<RegelkreisEventArgs> RegelkreisValuesReceived;
        event EventHandler<ServiceFileEventArgs> ServiceFileReceived;

        void ErrorAcknowledgment();

        void ResetVentil();

        /// <summary>
        /// Opens the link with a port name, baud rate and vendor and device id strings.
        /// </summary>
        void Start(string port, int baudRate, string vendorId, string deviceId);

        void SearchDevices();

        void Disconnect();

        string SendCommand(string command);

        void SendParamterFilesToValve();

        void SendParamterFilesToValve(System.Collections.Generic.IList<long> ids);

        void SaveParamterToValve();

        void RefreshProcessValues();

        void StartOscilloscope();

        void SignalGenerator(double amplitude, double offset, double frequency, bool invert);

        string GetParameterValue(ParameterModel parameterModel);

        void SendParameterToValve(ParameterModel parameterModel, string value, bool writeValue);

        void StopOscilloscope();

        int GetMeasurementPointDiagnoseA();

        int GetMeasurementPointDiagnoseB();

        bool IsOscilloscopeActive();

        void Enable();

        void Disable();

        /// <summary>
        /// The only asynchronous member; callers should await the returned Task to observe its
        /// completion or any failure.
        /// </summary>
        Task ReadAllParametersAsync();

        int GetDeviceOscilloscopeSpeed();

        IElectronicType GetElectronicType(string type, string version);
    }
}
