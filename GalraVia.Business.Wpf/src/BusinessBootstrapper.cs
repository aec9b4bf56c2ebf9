/*
 * Derives from the common business bootstrapper and passes the unit-of-work factory, data
 * bootstrapper and settings straight to its base; startup and shutdown add nothing beyond the base
 * behaviour.
 */
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Data;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf
{
    public class BusinessBootstrapper : GalraVia.Business.BusinessBootstrapper
    {
        public BusinessBootstrapper(IUnitOfWorkFactory unitOfWorkFactory, DataBootstrapper dataBootstrapper, IApplicationServiceContext settings) 
            : base(unitOfWorkFactory, dataBootstrapper, settings) { }

        public override void InitApplication()
        {
            base.InitApplication();
        }

        public override void ShutdownApplication()
        {
            base.ShutdownApplication();
        }
    }
}
