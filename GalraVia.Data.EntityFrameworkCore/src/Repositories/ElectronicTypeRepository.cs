/*
 * Repository for ElectronicType entities, found by code alone, by code plus version, or by module
 * type.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using GalraVia.Shared.Enums;
using System.Linq;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ElectronicTypeRepository : EntityRepository<ElectronicType, long>, IElectronicTypeRepository
    {
        #region Constructors

        public ElectronicTypeRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors

        #region Methods

        public ElectronicType GetByTypeAndVersion(string type, string version)
        {
            // Returns null when no type has both the code and the version.
            return CurrentSession.Set<ElectronicType>().FirstOrDefault(x => x.Code == type && x.Version == version);
        }

        public IQueryable<ElectronicType> GetByModuleType(ModuleType? moduleType)
        {
            // Returns a query, not a list: it runs only when the caller enumerates it, so further
            // filters compose into the same SQL and the session must still be open at that point.
            return CurrentSession.Set<ElectronicType>().Where(x => x.ModuleType == moduleType);
        }

        public IQueryable<ElectronicType> GetByDeviceCode(string deviceCode)
        {
            // Matches every version of the given code, also as a deferred query.
            return CurrentSession.Set<ElectronicType>().Where(et => et.Code == deviceCode);
        }

        #endregion Methods
    }
}
