using System.Collections.ObjectModel;
using System.Windows.Input;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.DevicePages;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Wpf.Commands;
using Ninject;

namespace GalraVia.Wpf.ViewModels
{
    /// <summary>
    /// Device page content with the error list and operating data (temperatures, supply voltage,
    /// load, operating time) that the serial device reports as process values.
    /// </summary>
    public class ErrorDetails : ScreenViewModel<ErrorDetailsModel>
    {
        [Inject]
        private IProcessValueFacade ProcessValueFacade { get; set; }

        public event ActionRequestedEventHandler ActionRequested;

        public static ICommand CancelCommand => GetResource<ICommand>();
        public static ICommand RefreshCommand => GetResource<ICommand>();

        public ErrorDetails()
        {
            CommandHandler.Register(CancelCommand, () => OnActionRequested(ActionType.Close));
            CommandHandler.Register(RefreshCommand, RequestProcessValues);
        }

        public override void Initialize()
        {
            Model = new ErrorDetailsModel();
            ProcessValueFacade.ProcessValuesReceived += OnProcessValuesReceived;
            RequestProcessValues();
        }

        private void RequestProcessValues()
        {
            ProcessValueFacade.RequestProcessValues();
        }

        /// <summary>
        /// Arrives on the communication thread; the model is filled on the UI thread, and the device
        /// page is told to refresh its state, which the values may have changed.
        /// </summary>
        private void OnProcessValuesReceived(object sender, ProcessValues values)
        {
            BusyIndicator.Invoke(() =>
            {
                Model.CurrentTemperature = values.TemperatureCurrent;
                Model.MaxTemperature = values.TemperatureMax;
                Model.MinTemperature = values.TemperatureMin;
                Model.CurrentSupplyVoltage = values.VoltageCurrent;
                Model.MaxSupplyVoltage = values.VoltageMax;
                Model.ErrorCount = values.ErrorCount;
                Model.LoadCurrent = values.LoadCurrent;
                Model.OperatingTime = values.OperatingTime;
                Model.ErrorList = new ObservableCollection<ErrorEntry>(values.ErrorList);
                OnActionRequested(ActionType.Refresh);
            });
        }

        private void OnActionRequested(ActionType action)
        {
            ActionRequested?.Invoke(this, new ActionRequestedEventArgs(action));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (ProcessValueFacade != null)
            {
                ProcessValueFacade.ProcessValuesReceived -= OnProcessValuesReceived;
            }

            base.Dispose(isDisposing);
        }
    }
}
