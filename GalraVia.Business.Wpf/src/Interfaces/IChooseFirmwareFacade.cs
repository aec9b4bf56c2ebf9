using GalraVia.Models.Wpf.ChooseConnectedDevices;

namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Screen facade of the firmware chooser.
    /// </summary>
    public interface IChooseFirmwareFacade : IScreenFacade<ChooseFirmwareModel>
    {
    }
}
