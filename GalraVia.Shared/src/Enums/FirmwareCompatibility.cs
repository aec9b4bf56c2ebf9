namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Result of the compatibility check before a firmware update.
    /// </summary>
    public enum FirmwareCompatibility
    {
        Compatible = 0,
        IncompatibleVersion = 1,
        FirmwareDowngrade = 2
    }
}
