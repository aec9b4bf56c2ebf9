namespace GalraVia.Shared.Settings
{
    /// <summary>
    /// Database seeder chosen by the configuration in force; the configurations name the seeders
    /// by their class names.
    /// </summary>
    public enum SeederEnum
    {
        Base = 0,
        BaseDatabaseSeeder = Base,
        Development = 1,
        DevelopmentDatabaseSeeder = Development,
        Bulk = 2,
        Presentation = 3,
        TabletSeeder = 4
    }
}
