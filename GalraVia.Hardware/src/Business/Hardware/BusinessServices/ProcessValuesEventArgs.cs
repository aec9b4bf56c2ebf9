/*
 * Carries process readings as display strings, with IsProcessValueAble telling handlers whether
 * the readings apply at all.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class ProcessValuesEventArgs : EventArgs
	{
		public ProcessValuesEventArgs()
		{
			// Starts as able and with empty readings, so an unset field shows blank rather than
			// null.
			IsProcessValueAble = true;
			TemperatureCurrent = "";
			Days = "";
			Minutes = "";
			VoltageCurrent = "";
			LoadCurrent = "";
			ErrorCodes = "";
			// The two combined fields default to an underscore instead of an empty string.
			TemperatureMax_Min = "_";
			VoltageMax_ErrorCount = "_";
		}

		public bool IsProcessValueAble { get; set; }
		public string TemperatureCurrent { get; set; }
		public string Days { get; set; }
		public string Minutes { get; set; }
		public string VoltageCurrent { get; set; }
		public string LoadCurrent { get; set; }
		public string ErrorCodes { get; set; }
		public string TemperatureMax_Min { get; set; }
		public string VoltageMax_ErrorCount { get; set; }
	}
}
