using GalraVia.Models.Wpf.ChooseConnectedDevices;

namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Screen facade of the firmware update progress overlay.
    /// </summary>
    public interface IFirmwareupdateOverlayFacade : IScreenFacade<FirmwareupdateOverlayModel>
    {
    }
}
