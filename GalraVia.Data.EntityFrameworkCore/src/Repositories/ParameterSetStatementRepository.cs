/*
 * Exposes ParameterSetStatement, keyed by long, through the inherited EntityRepository operations
 * on the given unit of work, adding no queries of its own.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterSetStatementRepository : EntityRepository<ParameterSetStatement, long>, IParameterSetStatementRepository
    {
        public ParameterSetStatementRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
