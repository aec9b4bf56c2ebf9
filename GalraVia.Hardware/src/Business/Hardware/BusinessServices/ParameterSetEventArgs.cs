/*
 * Pairs a type and version string with a list of ParameterSetModel entries; the list starts null.
 */
using GalraVia.Hardware.Models;
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
    public class ParameterSetEventArgs : EventArgs
    {
        public string Type { get; set; }
        public string Version { get; set; }
        public List<ParameterSetModel> ParameterSets { get; set; }
    }
}
