using GalraVia.Models.Wpf.ChooseConnectedDevices;

namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Screen facade of the device search overlay.
    /// </summary>
    public interface IChooseConnectedDevicesFacade : IScreenFacade<ChooseConnectedDevicesModel>
    {
    }
}
