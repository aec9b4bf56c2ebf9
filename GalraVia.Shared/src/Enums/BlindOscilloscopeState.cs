namespace GalraVia.Shared.Enums
{
    /// <summary>
    /// Acquisition state of the oscilloscope. The order matters (state &lt; Observed); the
    /// lower-case names are the displayed (translated) names of the same states.
    /// </summary>
    public enum BlindOscilloscopeState
    {
        // The lower-case names come first, so that ToString (and so TranslateEnum) gives them.
        offline = 0,
        Open = offline,
        ready = 1,
        Idle = ready,
        Automatic = 2,
        Observed = 3,
        armed = 4,
        Observed2 = armed,
        triggered = 5,
        WasTriggered = triggered,
        acquisitionComplete = 6,
        WasTriggered2 = acquisitionComplete
    }
}
