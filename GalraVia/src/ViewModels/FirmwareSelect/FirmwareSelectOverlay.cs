using System;
using System.Windows.Input;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.FirmwareSelect;
using GalraVia.Wpf.Internal;
using Ninject;

namespace GalraVia.Wpf.ViewModels.FirmwareSelect
{
    /// <summary>
    /// Lets the user pick a firmware for a parameter file that names none, from the firmwares the
    /// database knows as compatible with the file's module; the choice goes back to the caller.
    /// </summary>
    public class FirmwareSelectOverlay : OverlayViewModel<FirmwareSelectModel>
    {
        private readonly Action<Firmware, ParameterFile> _onSelected;
        private readonly ParameterFile _candidate;
        private Firmware _selectedFirmware;

        [Inject]
        private IFirmwareSelectFacade FirmwareSelectFacade { get; set; }

        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();

        public FirmwareSelectOverlay(Action<Firmware, ParameterFile> onSelected, ParameterFile candidate) : base(null)
        {
            _onSelected = onSelected;
            _candidate = candidate;

            CommandHandler.Register(ConfirmCommand, OnConfirm, () => SelectedFirmware != null);
            CommandHandler.Register(CancelCommand, OnCloseRequested);
        }

        public Firmware SelectedFirmware
        {
            get { return _selectedFirmware; }
            set
            {
                _selectedFirmware = value;
                OnPropertyChanged(() => SelectedFirmware);
            }
        }

        public override void Initialize()
        {
            Model = FirmwareSelectFacade.GetInitialModel();
            FirmwareSelectFacade.SetCompatibleFirmwares(Model, FirmwareSelectFacade.GetModuleByDeviceCode(_candidate.DeviceCode));
        }

        private void OnConfirm()
        {
            // Closed first, so the caller may open the next view.
            OnCloseRequested();
            _onSelected(SelectedFirmware, _candidate);
        }
    }
}
