/*
 * Carries one calibration snapshot for event subscribers: the analog reading and several positions
 * as strings, plus whether calibration is still running.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class CalibrationEventArgs : EventArgs
	{
		public string AnalogValue { get; set; }
		public string CalibrationPosition { get; set; }
		public string CalibrationPositionZero { get; set; }
		public string CalibrationPositionA { get; set; }
		public string CalibrationPositionB { get; set; }
		public bool IsCalibrationRunning { get; set; }
	}
}
