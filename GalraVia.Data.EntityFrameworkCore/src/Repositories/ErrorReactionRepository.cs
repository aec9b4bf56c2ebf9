/*
 * Repository for ErrorReaction entities, adding a GetAll that returns them ordered by error code.
 */
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ErrorReactionRepository : EntityRepository<ErrorReaction, long>, IErrorReactionRepository
    {
        #region Constructors

        public ErrorReactionRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
        
        #region Methods

        public List<ErrorReaction> GetAll()
        {
            // Loads the whole table in ascending ErrorCode order, so callers get a fixed sequence
            // rather than whatever order the database returns.
            return CurrentSession.Set<ErrorReaction>().OrderBy(x => x.ErrorCode).ToList();
        }

        #endregion Methods
    }
}
