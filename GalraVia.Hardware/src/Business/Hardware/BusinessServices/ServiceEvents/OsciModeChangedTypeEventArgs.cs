/*
 * Carries an oscilloscope speed value that can only be set through the constructor.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices.ServiceEvents
{
	public class OsciModeChangedTypeEventArgs : EventArgs
	{
		public OsciModeChangedTypeEventArgs(int osciSpeed)
		{
			OsciSpeed = osciSpeed;
		}

		public int OsciSpeed { get; private set; }
	}
}
