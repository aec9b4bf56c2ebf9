/*
 * Repository for ParameterStatement entities, with IRepositoryLong operations and no members of
 * its own.
 */
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IParameterStatementRepository : IBaseEntityRepository<ParameterStatement>, IRepositoryLong<ParameterStatement>
    {
    }
}
