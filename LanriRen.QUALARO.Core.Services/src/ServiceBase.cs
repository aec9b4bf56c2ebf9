/*
 * Abstract root for services; only derived classes can be constructed.
 */
namespace LanriRen.QUALARO.Core.Services
{
    public abstract class ServiceBase
    {
        protected ServiceBase()
        {
        }
    }
}
