/*
 * CustomerArea repository with one extra query that looks up customer areas by a list of parameter
 * ids.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface ICustomerAreaRepository : IBaseEntityRepository<CustomerArea>, IRepositoryLong<CustomerArea>
    {
        List<CustomerArea> GetByParameterIds(List<long> parameterIds);
    }
}
