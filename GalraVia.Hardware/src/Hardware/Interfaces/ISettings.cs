using System.Collections.Generic;
using System.IO.Ports;

namespace GalraVia.Hardware.Interfaces
{
    /// <summary>
    /// Serial line settings of the communication service: the candidate baud rates and the ports
    /// to search.
    /// </summary>
    public interface ISettings
    {
        Parity ConfigParity { get; }
        int ConfigDataBits { get; }
        StopBits ConfigStopBits { get; }
        List<int> ConfigBaudRates { get; }
        IList<string> PortList { get; set; }
    }
}
