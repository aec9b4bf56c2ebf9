/*
 * Repository for ParameterDefault entities, with IRepositoryLong operations and no members of its
 * own.
 */
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IParameterDefaultRepository : IBaseEntityRepository<ParameterDefault>, IRepositoryLong<ParameterDefault>
    {
    }
}
