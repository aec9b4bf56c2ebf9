using System;
using System.Net.NetworkInformation;

namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// Contains the data for a specific Firmware
    /// </summary>
    public class Firmware
    {
        /// <summary>
        /// Version of Firmware
        /// </summary>
        public Version Version { get; set; }
    }
}
