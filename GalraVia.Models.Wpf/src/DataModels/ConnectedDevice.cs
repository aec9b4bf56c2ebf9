/*
 * Plain settable record of one connected device's identity and connection data, with no validation
 * or behavior.
 */
using System;
using LanriRen.QUALARO.Components.Enums;

namespace GalraVia.Models.Wpf.DataModels
{
    public class ConnectedDevice
    {
        public string Moduletype { get; set; }
        public Int32? DeviceId { get; set; }
        public Int32? VendorId { get; set; }
        public string Firmware { get; set; }
        public string Designation { get; set; }
        public string SerialNumber { get; set; }
        public string ConnectedAtPort { get; set; }
        public int? IOLinkPort { get; set; }
        /// <summary>
        /// Unlike the nullable ids and IOLinkPort, an unset baud rate reads as 0 rather than null.
        /// </summary>
        public int ConnectedBaudRate {  get; set; }
        public bool IsUnknownDevice { get; set; }
    }
}
