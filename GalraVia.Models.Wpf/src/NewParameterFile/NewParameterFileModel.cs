/*
 * Holds two bindable lists, module types and compatible firmwares. Both are null until a caller
 * assigns them, and each assignment raises a change notification through the WpfModel base.
 * Nothing in this class links the two lists, so it does not filter firmwares by module.
 */
using GalraVia.Models.Wpf.DataModels;
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.NewParameterFile
{
    public class NewParameterFileModel : WpfModel
    {
        #region Constructor

        public NewParameterFileModel()
        {
        }

        #endregion Constructor



        #region Properties

        private ObservableCollection<Module> _moduleTypes;
        public ObservableCollection<Module> ModuleTypes
        {
            get => _moduleTypes;
            set
            {
                _moduleTypes = value;
                this.OnPropertyChanged(() => ModuleTypes);
            }
        }

        private ObservableCollection<Firmware> _compatibleFirmwares;
        public ObservableCollection<Firmware> CompatibleFirmwares
        {
            get => _compatibleFirmwares;
            set
            {
                _compatibleFirmwares = value;
                this.OnPropertyChanged(() => CompatibleFirmwares);
            }
        }

        #endregion Properties
    }
}
