/*
 * Repository for BitValue entities keyed by long; the constructor only forwards the unit of work,
 * and all data access is inherited from EntityRepository.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class BitValueRepository : EntityRepository<BitValue, long>, IBitValueRepository
    {
        #region Constructors

        public BitValueRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
    }
}
