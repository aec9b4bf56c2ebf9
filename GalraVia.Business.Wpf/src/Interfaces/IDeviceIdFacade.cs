/*
 * Compares two device ids for compatibility and names the group an id belongs to.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IDeviceIdFacade
    {
        bool DeviceIdsAreCompatible(int? deviceId1, int? deviceId2);

        string GetDeviceIdGroupName(int? deviceId);
    }
}
