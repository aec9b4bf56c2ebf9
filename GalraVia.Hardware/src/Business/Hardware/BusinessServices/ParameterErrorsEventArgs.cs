/*
 * Maps string keys to integer error codes for an event; the dictionary starts null.
 */
using System;
using System.Collections.Generic;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class ParameterErrorsEventArgs : EventArgs
	{
		public Dictionary<string, int> ParameterErrors { get; set; }
	}
}
