/*
 * Returns the description text for a given name.
 */
namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IDeviceModelFacade
    {
        string GetDescriptionForName(string name);
    }
}
