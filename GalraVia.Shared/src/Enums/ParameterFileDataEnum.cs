namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Sections of a parameter file that can be chosen for loading; the load dialog and the
    /// parameter facade name the same section in two ways.
    /// </summary>
    public enum ParameterFileDataEnum
    {
        GalraViaSettings = 0,
        Parameters = GalraViaSettings,

        // Parameters of the customer production file; carries the customer id.
        CustomerArea = 1,
        ProductionId = CustomerArea,

        Ident = 2,
        Identification = Ident,

        // Parameters of the production file (user, supervisor and master passwords).
        Production = 3,
        UserSupervisorMasterPassword = Production,

        Errorreactions = 4,
        ProductionErrorReactions = 5
    }
}
