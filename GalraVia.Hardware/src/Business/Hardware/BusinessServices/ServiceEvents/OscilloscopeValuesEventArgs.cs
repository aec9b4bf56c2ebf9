/*
 * Carries raw oscilloscope channel bytes with the process data output and input lengths that go
 * with them.
 */
using GalraVia.Shared.Enums;
using System;

namespace GalraVia.Business.Hardware.BusinessServices.ServiceEvents
{
	public class OscilloscopeValuesEventArgs : EventArgs
	{
		public byte[] ChannelValues { get; set; }

		public int PdiLength { get; set; }

		public int PdoLength { get; set; }

		/// <summary>
		/// Both lengths default to 0; pdoLength comes first in the parameter list, before
		/// pdiLength.
		/// </summary>
		public OscilloscopeValuesEventArgs(byte[] channelValues, int pdoLength = 0, int pdiLength = 0)
		{
			PdiLength = pdiLength;
			PdoLength = pdoLength;
			ChannelValues = channelValues;
		}
	}
}
