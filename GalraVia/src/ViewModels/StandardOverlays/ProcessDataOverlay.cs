using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using LanriRen.QUALARO.Wpf;
using Ninject;

namespace GalraVia.Wpf.ViewModels.StandardOverlays
{
    /// <summary>
    /// Modal window with the process values of the connected device (operating time, supply
    /// voltage, temperatures, load, errors).
    /// </summary>
    public class ProcessDataOverlay : DialogModel<ProcessValues>
    {
        [Inject]
        private IProcessValueFacade ProcessValueFacade { get; set; }

        public ProcessDataOverlay() : base(null)
        {
        }

        /// <summary>
        /// Asks a connected device for its values and shows them as they arrive; without a device
        /// nothing is shown.
        /// </summary>
        public static void Show(StateMachine stateMachine)
        {
            if (!stateMachine.IsDeviceConnected)
            {
                return;
            }

            var vm = (ProcessDataOverlay)Application.Create(typeof(ProcessDataOverlay));
            vm.ProcessValueFacade.ProcessValuesReceived += vm.OnProcessValuesReceived;
            vm.ProcessValueFacade.RequestProcessValues();
            vm.RunOnce("DialogWindowStyle");
        }

        private void OnProcessValuesReceived(object sender, ProcessValues values)
        {
            ResetModel(values);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                ProcessValueFacade.ProcessValuesReceived -= OnProcessValuesReceived;
            }

            base.Dispose(isDisposing);
        }
    }
}
