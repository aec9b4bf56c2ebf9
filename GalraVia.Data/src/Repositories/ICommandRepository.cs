/*
 * Command repository with one extra query for commands matching a type and a version string.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface ICommandRepository : IBaseEntityRepository<Command>, IRepositoryLong<Command>
    {
        List<Command> GetByTypeAndVersion(string type, string version);
    }
}
