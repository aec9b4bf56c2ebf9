/*
 * Reads parameter group models from the database, looked up either by code and version strings or
 * by a numeric electronic id.
 */
using GalraVia.Models.Wpf.Parameters;
using System.Collections.Generic;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IParameterGroupFacade
    {
        List<ParameterGroupModel> GetParameterGroupsFromDB(string code, string version);

        List<ParameterGroupModel> GetParameterGroupsFromDB(long electronicId);
    }
}
