/*
 * Repository for BitEncoding entities keyed by long; beyond passing the unit of work to its base,
 * it adds nothing, so every operation is inherited.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class BitEncodingRepository : EntityRepository<BitEncoding, long>, IBitEncodingRepository
    {
        #region Constructors

        public BitEncodingRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
    }
}
