/*
 * ParameterGroup repository with three extra lookups: by module type, by code and version, and by
 * electronic id, each returning a list.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;
using GalraVia.Shared.Enums;

namespace GalraVia.Data.Repositories
{
    public interface IParameterGroupRepository : IBaseEntityRepository<ParameterGroup>, IRepositoryLong<ParameterGroup>
    {
        IList<ParameterGroup> GetParameterGroupsByModuleType(ModuleType moduleType);
        /// <summary>
        /// The code comes before the version here, unlike the type and version order in other
        /// repositories.
        /// </summary>
        IList<ParameterGroup> GetParameterGroupsByVersionAndCode(string code, string version);
        IList<ParameterGroup> GetParameterGroupsByElectronicId(long electronicId);
    }
}
