/*
 * Supplies the firmware-selection screen with its data: an empty starting model, the module type
 * found for a device code, and the firmwares compatible with a module's type, newest first. Each
 * lookup opens its own read-committed unit of work and disposes it before returning.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using AutoMapper;

using LanriRen.QUALARO.Data;

using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.FirmwareSelect;

namespace GalraVia.Business.Wpf.Implementation
{
    public class FirmwareSelectFacade : AbstractBusinessFacade, IFirmwareSelectFacade
    {
        #region fields
        private ElectronicTypeService _electronicTypeService;
        #endregion

        #region constructor
        public FirmwareSelectFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, ElectronicTypeService electronicTypeService) : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _electronicTypeService = electronicTypeService;
        }
        #endregion

        #region public methods
        public FirmwareSelectModel GetInitialModel()
        {
            return new FirmwareSelectModel();
        }

        public void SetCompatibleFirmwares(FirmwareSelectModel firmwareSelectModel, Module module)
        {
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // Each compatible-firmware string goes straight to the Version constructor, so
                // every entry must parse as a version. Sorting by Version compares each part as a
                // number, so 1.10 comes before 1.2.
                firmwareSelectModel.CompatibleFirmwares =
                    new ObservableCollection<Firmware>(_electronicTypeService.GetCompatibleFirmwares(unitOfWork, module.ModuleType).Select(x => new Firmware { Version = new System.Version(x) }).OrderByDescending(x => x.Version));
            }
        }

        public Module GetModuleByDeviceCode(string deviceCode)
        {
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // Only ModuleType is set on the returned Module. It holds whatever the lookup
                // returns for this device code.
                return new Module {ModuleType = _electronicTypeService.GetModuleTypeByDeviceCode(unitOfWork, deviceCode)};
            }
        }
        #endregion
    }
}
