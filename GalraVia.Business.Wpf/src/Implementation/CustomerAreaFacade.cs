/*
 * Gives the WPF layer read access to customer areas. Each call opens its own read-committed unit
 * of work, passes it to CustomerAreaService for the lookup, and disposes it before returning, so
 * no unit of work outlives a single method.
 */
using System.Collections.Generic;
using System.Data;
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Entities;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public class CustomerAreaFacade : AbstractBusinessFacade, ICustomerAreaFacade
    {
        private readonly CustomerAreaService _customerAreaService;

        public CustomerAreaFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, CustomerAreaService customerAreaService)
                : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _customerAreaService = customerAreaService;
        }

        /// <summary>
        /// Returns null when the service finds no area for the id, because the name is read with
        /// the null-conditional operator. A null id is passed to the service unchanged.
        /// </summary>
        public string GetCustomerAreaNameById(long? customerAreaId)
        {
            using (var uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                var customerArea = _customerAreaService.GetCustomerAreaById(uow, customerAreaId);
                return customerArea?.Name;
            }
        }

        public List<CustomerArea> GetCustomerAreas(List<long> parameterIds)
        {
            using (var uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                return _customerAreaService.GetCustomerAreas(uow, parameterIds);
            }
        }
    }
}
