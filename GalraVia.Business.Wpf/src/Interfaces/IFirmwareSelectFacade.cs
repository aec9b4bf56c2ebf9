/*
 * Builds the firmware selection model, fills in the firmwares compatible with a module, and finds
 * a module by its device code.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using global::GalraVia.Models.Wpf.DataModels;
    using global::GalraVia.Models.Wpf.FirmwareSelect;

    public interface IFirmwareSelectFacade
    {
        FirmwareSelectModel GetInitialModel();

        void SetCompatibleFirmwares(FirmwareSelectModel firmwareSelectModel, Module module);

        Module GetModuleByDeviceCode(string deviceCode);
    }
}
