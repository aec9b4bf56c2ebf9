/*
 * Exposes ParameterSet, keyed by long, through the inherited EntityRepository operations on the
 * given unit of work, with no queries of its own.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterSetRepository : EntityRepository<ParameterSet, long>, IParameterSetRepository
    {
        public ParameterSetRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
