/*
 * Fixes the framework's generic business service base to IApplicationServiceContext, so every
 * application service here is built from a repository factory and that context.
 */
using LanriRen.QUALARO.BusinessService;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business
{
    public abstract class AbstractBusinessService : AbstractBusinessService<IApplicationServiceContext>
    {
        public AbstractBusinessService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }
    }
}
