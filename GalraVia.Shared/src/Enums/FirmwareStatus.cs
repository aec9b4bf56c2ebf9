namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Firmware state of the connected device shown on the start screen.
    /// </summary>
    public enum FirmwareStatus
    {
        NotAvailable = 0,
        UpToDate = 1,
        UpdateAvailable = 2
    }
}
