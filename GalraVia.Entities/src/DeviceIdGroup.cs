using System.Collections.Generic;

namespace GalraVia.Entities
{
    /// <summary>
    /// Defines a list of DeviceIds which belongs to an certain electronictype
    /// </summary>
    public class DeviceIdEntry : BaseEntity
    {
        /// <summary>
        /// Holds both the foreign key DeviceIdGroupId and the navigation property, so keep the two
        /// pointing at the same group.
        /// </summary>
        public DeviceIdEntry()
        {
        }

        /// <summary>
        /// The deviceid
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// The group id
        /// </summary>
        public long DeviceIdGroupId { get; set; }

        /// <summary>
        /// Navigation property for th group
        /// </summary>
        public virtual DeviceIdGroup DeviceIdGroup { get; set; }
    }

    /// <summary>
    /// Defines a list of DeviceIds which belongs to an certain electronictype
    /// </summary>
    public class DeviceIdGroup : BaseEntity
    {
        public DeviceIdGroup()
        {
            // Empty set so a new group can take entries at once; nothing here stops two entries
            // from having the same DeviceId.
            DeviceIds = new HashSet<DeviceIdEntry>();
        }

        /// <summary>
        /// The name of the group
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Entries of the group
        /// </summary>
        public virtual ICollection<DeviceIdEntry> DeviceIds { get; set; }
    }
}
