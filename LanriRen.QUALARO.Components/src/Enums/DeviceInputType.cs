/*
 * Selects how many control inputs a device uses: none, one or two. Every later name is an alias
 * for one of the three base values, so converting a value to text may not give the name that was
 * used.
 */
namespace LanriRen.QUALARO.Components.Enums
{
    public enum DeviceInputType
    {
        Default = 0,
        OneControlInput = 1,
        TwoControlInput = 2,

        // Spellings of the device view models for the input parameter values "1", "2" and other.
        Normal = Default,
        NA = Default,
        NoInput = Default,
        Basic = Default,
        First = OneControlInput,
        SingleMode = OneControlInput,
        Analog = OneControlInput,
        InputOne = OneControlInput,
        AnalogOperation = OneControlInput,
        FirstAndSecond = TwoControlInput,
        DualMode = TwoControlInput,
        Logic = TwoControlInput,
        InputTwo = TwoControlInput,
        DoubleRunoff = TwoControlInput
    }
}
