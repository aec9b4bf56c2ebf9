/*
 * Four oscilloscope channels numbered from zero; Channel1 is 0.
 */
namespace GalraVia.Shared.Enums
{
    public enum OscilloscopeChannels
    {
        Channel1 = 0,
        Channel2 = 1,
        Channel3 = 2,
        Channel4 = 3
    }
}
