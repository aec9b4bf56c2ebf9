namespace LanriRen.QUALARO.Components.Enums
{
    public enum Channel
    {
        /// <summary>
        /// The values are zero-based: Channel1 is 0 and Channel4 is 3.
        /// </summary>
        Channel1 = 0,
        Channel2 = 1,
        Channel3 = 2,
        Channel4 = 3
    }
}
