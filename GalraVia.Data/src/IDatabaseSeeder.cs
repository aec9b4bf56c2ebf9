/*
 * Contract for every seeder: a single parameterless Seed call.
 */
namespace GalraVia.Data
{
    public interface IDatabaseSeeder
    {
        void Seed();
    }
}
