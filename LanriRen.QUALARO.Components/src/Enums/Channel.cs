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
        Channel4 = 3,

        // Other spellings used by the device view models and the oscilloscope: actual value on
        // channel 1, set point on channel 2, diagnose A and B on channels 3 and 4.
        ActualValue = Channel1,
        Second = Channel1,
        X = Channel1,
        Single = Channel1,
        SetPoint = Channel2,
        First = Channel2,
        Y = Channel2,
        Both = Channel2,
        A = Channel3,
        B = Channel4
    }
}
