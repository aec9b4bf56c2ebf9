/*
 * Display names for the four channels of an oscilloscope data row.
 */
namespace GalraVia.Entities.FileSystem
{
    public class OscilloscopeHeaderRow
    {
        public string Channel1Name;
        public string Channel2Name;
        public string Channel3Name;
        public string Channel4Name;
    }
}
