namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Right of one role on a parameter or value, stored in the database. The order matters:
    /// callers compare with &lt; and &gt; (none &lt; read_only &lt; read_write).
    /// </summary>
    public enum GalraViaRightsEnum
    {
        none = 0,
        Forbidden = none,
        NotVisible = none,
        NotAvailable = none,
        No = none,
        Disabled = none,
        GalraVia_DeviceDependent = none,

        read_only = 1,
        ReadOnly = read_only,
        NoAccess = read_only,
        AllowedByServiceTechnician = read_only,

        read_write = 2,
        Read = read_write,
        AllowedByAllUsers = read_write
    }
}
