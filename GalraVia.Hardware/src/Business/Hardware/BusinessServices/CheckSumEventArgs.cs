/*
 * Event payload for a checksum result, tagged with type and version strings.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class CheckSumEventArgs : EventArgs
	{
		public CheckSumEventArgs()
		{
			// Defaults to true, so handlers see the checksum as available unless the raiser clears
			// it.
			this.CheckSumAble = true;
		}

		public string Type { get; set; }
		public string Version { get; set; }
		public string CheckSum { get; set; }
		public bool CheckSumAble { get; set; }
	}
}
