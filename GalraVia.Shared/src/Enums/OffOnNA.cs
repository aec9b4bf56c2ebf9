namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// A device state flag as sent by the device (0, 1, 2).
    /// </summary>
    public enum OffOnNA
    {
        Off = 0,
        On = 1,
        NotAvailable = 2,
        NA = NotAvailable
    }
}
