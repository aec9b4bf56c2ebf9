/*
 * Declares the one value every service context must supply: a user name.
 */
namespace LanriRen.QUALARO.Core.Services
{
    public interface IServiceContext
    {
        string UserName { get; }
    }
}
