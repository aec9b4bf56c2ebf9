/*
 * Looks up customer areas for a list of parameter ids, and the display name for one area id.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    using System.Collections.Generic;

    using global::GalraVia.Entities;

    public interface ICustomerAreaFacade
    {
        List<CustomerArea> GetCustomerAreas(List<long> ParameterIds);
        string GetCustomerAreaNameById(long? CustomerAreaId);
    }
}
