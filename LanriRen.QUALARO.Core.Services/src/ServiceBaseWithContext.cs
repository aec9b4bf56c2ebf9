/*
 * Derived services carry a publicly settable context of any IServiceContext type, left at its
 * default until assigned.
 */
namespace LanriRen.QUALARO.Core.Services
{
    public abstract class ServiceBaseWithContext<TContext> : ServiceBase
        where TContext : IServiceContext
    {
        public TContext Context { get; set; }

        protected ServiceBaseWithContext()
        {
        }
    }
}
