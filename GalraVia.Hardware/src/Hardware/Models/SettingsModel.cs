/*
 * Holds serial port settings using the System.IO.Ports Parity and StopBits types, along with the
 * allowed baud rates and port names; both lists start null.
 */
using GalraVia.Hardware.Interfaces;
using System.Collections.Generic;
using System.IO.Ports;

namespace GalraVia.Hardware.Models
{
    public class SettingsModel : ISettings
    {
        public Parity ConfigParity { get; set; }
        public int ConfigDataBits { get; set; }
        public StopBits ConfigStopBits { get; set; }
        public List<int> ConfigBaudRates { get; set; }
        public IList<string> PortList { get; set; }
    }
}
