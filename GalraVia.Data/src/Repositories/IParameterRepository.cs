/*
 * Parameter repository with lookups by code and version, a variant limited to GalraVia, and a
 * lookup by device id.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IParameterRepository : IBaseEntityRepository<Parameter>, IRepositoryLong<Parameter>
    {
        List<Parameter> GetByCodeAndVersion(string selectedType, string selectedVersion);
        /// <summary>
        /// Same lookup, but limited to what GalraVia uses.
        /// </summary>
        List<Parameter> GetByCodeAndVersionForGalraVia(string selectedType, string selectedVersion);
        IList<Parameter> GetByDeviceId(long deviceId);
        /// <summary>
        /// Checks whether the parameter with this id has any of the names in the list.
        /// </summary>
        bool ParameterHasOneOfNames(long id, List<string> list);
    }
}
