/*
 * Carries device readings as strings plus an error list and a flag; nothing here parses them or
 * keeps ErrorCount in line with ErrorList.
 */
using System;
using System.Collections.Generic;

namespace GalraVia.Models.Wpf.DataModels
{
    public class ProcessValues
    {
        public ProcessValues()
        {
            // Created empty so entries can be added at once; the public setter may still replace
            // it.
            ErrorList = new List<ErrorEntry>();
        }
        public string OperatingTime { get; set; }
        public string VoltageCurrent { get; set; }
        public string VoltageMax { get; set; }
        public string TemperatureCurrent { get; set; }
        public string TemperatureMax { get; set; }
        public string TemperatureMin { get; set; }
        public List<ErrorEntry> ErrorList { get; set; }
        public string LoadCurrent { get; set; }
        public string ErrorCount { get; set; }

        public Boolean IsProcessValueAble { get; set; }
    }
}
