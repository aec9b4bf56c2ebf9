/*
 * Describes a detected electronic: type and version, and optionally the port, baud rate,
 * designation, serial number and IO-Link identifiers.
 */
using GalraVia.Hardware.Interfaces;
using System;

namespace GalraVia.Business.Hardware.BusinessServices.ServiceEvents
{
	public class ElectronicTypeEventArgs : EventArgs
	{
		/// <summary>
		/// Short form sets only Type and Version; Port, Designation and SerialNumber stay null,
		/// BaudRate 0, and the three nullable ids null.
		/// </summary>
		public ElectronicTypeEventArgs(string type, string version)
		{
			Type = type;
			Version = version;
		}

		/// <summary>
		/// deviceId precedes vendorId here, the reverse of the property order, so pass them by name
		/// to avoid swapping them.
		/// </summary>
		public ElectronicTypeEventArgs(string type, string version, string port, int baudRate, string designation, string serialNumber, int? deviceId = null, int? vendorId = null, int? ioLinkPort = null)
		{
			Type = type;
			Version = version;
			Port = port;
			BaudRate = baudRate;
			Designation = designation;
			SerialNumber = serialNumber;
			VendorId = vendorId;
			DeviceId = deviceId;
			IOLinkPort = ioLinkPort;
		}

		public string Type { get; set; }
		public string Version { get; set; }
		public string Port { get; set; }
		public int BaudRate { get; set; }
		public string Designation { get; set; }
		public string SerialNumber { get; set; }

		public int? VendorId { get; set; }
		public int? DeviceId { get; set; }

		public int? IOLinkPort { get; set; }
	}
}
