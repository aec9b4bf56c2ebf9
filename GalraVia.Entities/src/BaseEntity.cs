using LanriRen.QUALARO.Entities;

namespace GalraVia.Entities
{
    /// <summary>
    /// The Base Entity.
    /// </summary>
    public class BaseEntity : AbstractEntity<long>
    {
        /// <summary>
        /// Every entity here derives from this, which fixes the generic argument of AbstractEntity
        /// to long.
        /// </summary>
        public BaseEntity()
        {
        }
    }
}
