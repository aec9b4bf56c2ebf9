/*
 * Inferred is zero, so it is the value of an unset field.
 */
namespace LanriRen.QUALARO.Components.Models
{
    public enum LengthType
    {
        Inferred = 0,
        Absolute = 1,
        Relative = 2,
        Multiplier = 3,
        Weight = 4
    }
}
