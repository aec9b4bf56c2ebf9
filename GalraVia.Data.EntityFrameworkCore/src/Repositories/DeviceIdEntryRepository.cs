/*
 * Answers device id questions through DeviceIdEntry rows, each tied to a DeviceIdGroup: whether
 * two ids share a group, and the name of an id's group.
 */
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class DeviceIdEntryRepository : EntityRepository<DeviceIdEntry, long>, IDeviceIdEntryRepository
    {
        #region Constructors

        public DeviceIdEntryRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
        
        #region Methods

        /// <summary>
        /// Test if two device id's are compatible. They are compatible
        /// iff they are part of the same group
        /// </summary>
        public bool DeviceIdsAreCompatible(int deviceId1, int deviceId2)
        {
            // Only the first entry found for deviceId1 is used; if that id has several entries,
            // the groups of the others are not checked.
            var first = CurrentSession.Set<DeviceIdEntry>().FirstOrDefault(x => x.DeviceId == deviceId1);
            if (first == null)
            {
                return false;
            }

            // The group and its id list are read after the query without Include, so they come
            // from lazy loading; a deviceId2 absent from that group gives false.
            return first.DeviceIdGroup.DeviceIds.Any(x => x.DeviceId == deviceId2);
        }

        public string GetDeviceIdGroupName(int? deviceId)
        {
            // Null-conditional access returns null when no entry matches or the matched entry has
            // no group.
            return CurrentSession.Set<DeviceIdEntry>().FirstOrDefault(x => x.DeviceId == deviceId)?.DeviceIdGroup?.Name;
        }

        #endregion Methods
    }
}
