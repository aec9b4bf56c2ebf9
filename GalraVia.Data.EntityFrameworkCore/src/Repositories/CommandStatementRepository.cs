/*
 * Repository for CommandStatement entities keyed by long; the constructor just hands the unit of
 * work to EntityRepository, which provides every query and save operation.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class CommandStatementRepository : 
        EntityRepository<CommandStatement, long>, 
        ICommandStatementRepository
    {
        #region Constructors

        public CommandStatementRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors
    }
}
