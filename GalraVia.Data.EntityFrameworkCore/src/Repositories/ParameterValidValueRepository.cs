/*
 * Exposes ParameterValidValue, keyed by long, through the inherited EntityRepository operations on
 * the given unit of work, adding no queries of its own.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterValidValueRepository : EntityRepository<ParameterValidValue, long>, IParameterValidValueRepository
    {
        public ParameterValidValueRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
        {
        }
    }
}
