/*
 * Pairs a parameter name with an integer error code for a write error event.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class WriteErrorEventArgs : EventArgs
	{
		public string ParameterName { get; set; }
		public int ErrorCode { get; set; }
	}
}
