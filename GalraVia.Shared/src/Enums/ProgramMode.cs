namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// The program's access mode. Files spell the same mode in several ways, so every spelling of
    /// one mode is an alias of its number. Persisted by name in parameter files (.pxdx).
    /// </summary>
    public enum ProgramMode
    {
        // Normal (user) mode, the mode after start.
        User = 0,
        Standard = User,
        UserMode = User,
        Normal = User,
        NormalMode = User,
        Guest = User,
        PreView = User,
        Uknown = User,

        Expert = 1,
        ExpertMode = Expert,
        Experte = Expert,
        Expert1 = Expert,
        Expert2 = Expert,
        Expert3 = Expert,
        CalculateGainOffset = Expert,
        GalraViaExpert = Expert,

        // Service technician / customer area mode.
        Service = 2,
        ServiceMode = Service,
        CustomerArea = Service,
        Customer = Service,
        Communication = Service,
        Test = Service,
        GalraViaService = Service,

        // Developer mode; on IO-Link devices it is called production mode.
        Developer = 3,
        DeveloperMode = Developer,
        Develope = Developer,
        Fachkraft = Developer,
        Parameter = Developer,
        Maintenance = Developer,
        Production = Developer,
        Diagnose = Developer,
        GalraViaDeveloper = Developer,

        // A user of the parameter file setter; switch labels keep it apart from User.
        VSetterUser = 4
    }
}
