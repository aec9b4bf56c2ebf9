namespace LanriRen.QUALARO.Data.Enum
{
    /// <summary>
    /// This is terminology to determine the state of data being transferred
    /// </summary>
    public enum ChangeTrackedUpdateState
    {
        /// <summary>
        /// Whether a synced record was newly added or changed.
        /// </summary>
        Added, Updated
    }

}
