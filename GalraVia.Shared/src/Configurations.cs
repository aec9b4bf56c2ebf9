/*
 * Declares an empty Configurations class with only a parameterless constructor.
 */
namespace GalraVia.Shared
{
    public class Configurations
    {
        public Configurations()
        {
        }
    }
}
