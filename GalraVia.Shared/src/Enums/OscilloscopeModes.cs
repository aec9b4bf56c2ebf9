/*
 * Oscilloscope modes; None is zero and so the default.
 */
namespace GalraVia.Shared.Enums
{
    public enum OscilloscopeModes
    {
        None = 0,
        Auto = 1,
        Normal = 2,
        Single = 3,
        MeasureOverTime = 4
    }
}
