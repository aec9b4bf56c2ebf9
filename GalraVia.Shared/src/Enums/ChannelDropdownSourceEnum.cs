namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Measurement output (U1..U3) whose points a channel's drop-down lists.
    /// </summary>
    public enum ChannelDropdownSourceEnum
    {
        U1 = 0,
        U2 = 1,
        U3 = 2
    }
}
