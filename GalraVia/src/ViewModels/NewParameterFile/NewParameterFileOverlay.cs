using System;
using System.Windows.Input;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using Ninject;

namespace GalraVia.Wpf.ViewModels.NewParameterFile
{
    /// <summary>
    /// Asks for the name, module type and firmware of a new parameter file; the firmwares offered
    /// are those compatible with the chosen module. The answer goes back to the caller.
    /// </summary>
    public class NewParameterFileOverlay : OverlayViewModel<NewParameterFileModel>
    {
        private readonly Action<string, ModuleType?, string> _onCreate;
        private string _fileName;
        private Module _selectedModule;
        private Firmware _selectedFirmware;

        [Inject]
        private INewParameterFileFacade NewParameterFileFacade { get; set; }

        public static ICommand ConfirmCommand => GetResource<ICommand>();
        public static ICommand CancelCommand => GetResource<ICommand>();

        public NewParameterFileOverlay(Action<string, ModuleType?, string> onCreate) : base(null)
        {
            _onCreate = onCreate;

            CommandHandler.Register(ConfirmCommand, OnConfirm, () => !string.IsNullOrWhiteSpace(FileName) && SelectedModule != null && SelectedFirmware != null);
            CommandHandler.Register(CancelCommand, OnCloseRequested);
        }

        public string FileName
        {
            get { return _fileName; }
            set
            {
                _fileName = value;
                OnPropertyChanged(() => FileName);
            }
        }

        /// <summary>
        /// Choosing a module loads its compatible firmwares and clears the firmware chosen before.
        /// </summary>
        public Module SelectedModule
        {
            get { return _selectedModule; }
            set
            {
                _selectedModule = value;
                SelectedFirmware = null;
                if (value != null)
                {
                    NewParameterFileFacade.SetCompatibleFirmwares(Model, value);
                }

                OnPropertyChanged(() => SelectedModule);
            }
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
            Model = NewParameterFileFacade.GetInitialModel();
        }

        public override void Refresh()
        {
            ResetModel(NewParameterFileFacade.Refresh(Model));
        }

        private void OnConfirm()
        {
            // Closed first, so the caller may open the device page.
            OnCloseRequested();
            _onCreate(FileName, SelectedModule.ModuleType, SelectedFirmware.Version.ToString());
        }
    }
}
