/*
 * Reads customer areas through a repository that the factory creates for the caller's unit of
 * work, so the caller chooses which unit of work the reads run in.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;


using System.Collections.Generic;

using LanriRen.QUALARO.Data;
using NLog;

namespace GalraVia.Business.Services
{
    public class CustomerAreaService : AbstractBusinessService
    {
        public CustomerAreaService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext) : base(repositoryFactory, serviceContext)
        {
        }

        public CustomerArea GetCustomerAreaById(IUnitOfWork uow, long? customerAreaId)
        {
            var customerAreaRepo = _repositoryFactory.Create<ICustomerAreaRepository>(uow);
            // A null id becomes 0 through GetValueOrDefault, so the repository is then asked for
            // id 0.
            return customerAreaRepo.GetById(customerAreaId.GetValueOrDefault());
        }

        public List<CustomerArea> GetCustomerAreas(IUnitOfWork uow, List<long> parameterIds)
        {
            var customerAreaRepo = _repositoryFactory.Create<ICustomerAreaRepository>(uow);
            return customerAreaRepo.GetByParameterIds(parameterIds);
        }
    }
}
