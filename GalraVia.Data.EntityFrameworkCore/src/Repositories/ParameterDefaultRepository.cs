/*
 * Repository for ParameterDefault entities keyed by long; the constructor only forwards the unit
 * of work, and every data operation is inherited from EntityRepository.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ParameterDefaultRepository : 
        EntityRepository<ParameterDefault, long>, 
        IParameterDefaultRepository
    {
        #region Constructors

        public ParameterDefaultRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
    }
}
