namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Tab of the device page (set from the tab index).
    /// </summary>
    public enum DeviceModelMode
    {
        Standard = 0
    }
}
