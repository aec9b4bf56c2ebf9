/*
 * DeviceIdEntry repository that also checks whether two device ids are compatible and returns a
 * group name for a nullable device id.
 */
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IDeviceIdEntryRepository : IBaseEntityRepository<DeviceIdEntry>, IRepositoryLong<DeviceIdEntry>
    {
        bool DeviceIdsAreCompatible(int deviceId1, int deviceId2);
        string GetDeviceIdGroupName(int? deviceId);
    }
}
