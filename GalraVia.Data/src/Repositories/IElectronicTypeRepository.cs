/*
 * ElectronicType repository with lookups by type and version, by nullable module type and by
 * device code.
 */
using System.Linq;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;
using GalraVia.Shared.Enums;

namespace GalraVia.Data.Repositories
{
    public interface IElectronicTypeRepository : IBaseEntityRepository<ElectronicType>, IRepositoryLong<ElectronicType>
    {
        ElectronicType GetByTypeAndVersion(string type, string version);
        /// <summary>
        /// Returns IQueryable, so callers can add filters before the query runs.
        /// </summary>
        IQueryable<ElectronicType> GetByModuleType(ModuleType? moduleType);
        IQueryable<ElectronicType> GetByDeviceCode(string deviceCode);
    }
}
