namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Acquisition state of the oscilloscope. The order matters (state &lt; Observed); the
    /// lower-case names are the displayed (translated) names of the same states.
    /// </summary>
    public enum BlindOscilloscopeState
    {
        Open = 0,
        offline = Open,
        Idle = 1,
        ready = Idle,
        Automatic = 2,
        Observed = 3,
        Observed2 = 4,
        armed = Observed2,
        WasTriggered = 5,
        triggered = WasTriggered,
        WasTriggered2 = 6,
        acquisitionComplete = WasTriggered2
    }
}
