/*
 * Repository for ParameterSetStatement entities, with IRepositoryLong operations and no members of
 * its own.
 */
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IParameterSetStatementRepository : IBaseEntityRepository<ParameterSetStatement>, IRepositoryLong<ParameterSetStatement>
    {
    }
}
