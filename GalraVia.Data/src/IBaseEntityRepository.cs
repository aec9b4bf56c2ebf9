using GalraVia.Entities;
using LanriRen.QUALARO.Data;

namespace GalraVia.Data
{
    /// <summary>
    /// Marks the repositories of GalraVia entities; the business module binds every interface in
    /// this assembly that derives from it.
    /// </summary>
    public interface IBaseEntityRepository<T> : IRepositoryLong<T> where T : BaseEntity
    {
    }
}
