/*
 * One sampled oscilloscope row: a timestamp and up to four channel readings.
 */
using System;

namespace GalraVia.Entities.FileSystem
{
    public class OscilloscopeDataRow
    {
        public DateTime timestamp;
        public double? Channel1;
        public double? Channel2;
        public double? Channel3;
        public double? Channel4;
    }
}
