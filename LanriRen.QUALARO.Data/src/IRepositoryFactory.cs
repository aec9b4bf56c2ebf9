/*
 * Builds a repository of a requested type bound to a unit of work, optionally with a direction.
 */
using LanriRen.QUALARO.Data.Enum;

namespace LanriRen.QUALARO.Data
{
    public interface IRepositoryFactory
    {
        T Create<T>(IUnitOfWork unitOfWork);
        T Create<T>(IUnitOfWork unitOfWork, ChangeTrackedDirection direction);
    }
}
