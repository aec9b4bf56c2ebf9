/*
 * Shared base for business facades: it stores the unit-of-work factory, service context and mapper
 * passed to the constructor as protected read-only fields for subclasses.
 */
using AutoMapper;
using LanriRen.QUALARO.Data;
using GalraVia.DomainModels;

namespace GalraVia.Business.Wpf
{
    public abstract class AbstractBusinessFacade
    {
        protected readonly IUnitOfWorkFactory _unitOfWorkFactory;
        protected readonly IApplicationServiceContext _serviceContext;

        protected readonly IMapper _mappingEngine;

        protected readonly NLog.Logger _log;

        public AbstractBusinessFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine)
        {
            _unitOfWorkFactory = unitOfWorkFactory;
            _serviceContext = serviceContext;
            _mappingEngine = mappingEngine;
            // GetType() returns the concrete subclass, so each facade logs under its own type
            // name.
            _log = NLog.LogManager.GetLogger(GetType().FullName);
        }
    }
}
