/*
 * Repository for Construction entities keyed by long; it declares only a constructor forwarding
 * the unit of work, so all access is inherited.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ConstructionRepository : EntityRepository<Construction, long>, IConstructionRepository
    {
        #region Constructors

        public ConstructionRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
    }
}
