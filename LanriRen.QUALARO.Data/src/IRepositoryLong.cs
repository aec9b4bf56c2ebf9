using LanriRen.QUALARO.Entities;

namespace LanriRen.QUALARO.Data
{
    /// <summary>
    /// Repository of entities keyed by long.
    /// </summary>
    public interface IRepositoryLong<T> : IRepository<T, long> where T : AbstractEntity<long>
    {
    }
}
