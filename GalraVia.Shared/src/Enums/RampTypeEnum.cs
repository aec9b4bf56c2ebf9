/*
 * Two ramp kinds; Normal is zero and so the default.
 */
namespace GalraVia.Shared.Enums
{
    public enum RampTypeEnum
    {
        Normal = 0,
        Kick = 1
    }
}
