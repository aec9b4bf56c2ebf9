/*
 * Base for business services: the constructor stores the repository factory and service context
 * that subclasses use, and creates a logger; all three are readonly after construction.
 */
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.Data;

namespace LanriRen.QUALARO.BusinessService
{
    public abstract class AbstractBusinessService<TServiceContext>
        where TServiceContext : IServiceContext
    {
        protected readonly IRepositoryFactory _repositoryFactory;
        protected readonly TServiceContext _serviceContext;
        protected readonly NLog.Logger _log;

        public AbstractBusinessService(IRepositoryFactory repositoryFactory, TServiceContext serviceContext)
        {
            // Stored without a null check, so a null factory only fails when a subclass first
            // creates a repository.
            this._repositoryFactory = repositoryFactory;
            this._serviceContext = serviceContext;
            this._log = NLog.LogManager.GetCurrentClassLogger();
        }
    }
}
