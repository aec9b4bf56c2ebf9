namespace LanriRen.QUALARO.Data.Enum
{
    /// <summary>
    /// This is terminology to determine the direction of the data being transferred
    /// </summary>
    public enum ChangeTrackedDirection
    {
        /// <summary>
        /// Which side of the tablet and back office sync the data is moving to or from.
        /// </summary>
        Tablet, BackOffice
    }
}
