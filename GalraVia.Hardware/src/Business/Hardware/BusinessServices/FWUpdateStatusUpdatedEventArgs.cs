/*
 * Reports firmware update progress, reusing the return value and status types nested in
 * clsTMGIOLUSBIF20.
 */
using System;
using JALVARIO;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class FWUpdateStatusUpdatedEventArgs : EventArgs
	{
		public FWUpdateStatusUpdatedEventArgs() : base()
		{

		}

		public clsTMGIOLUSBIF20.eFwUpdateReturnValue UpdateReturnValue { get; set; }

		public clsTMGIOLUSBIF20.clsFwUpdateStatus UpdateStatus { get; set; }

		public bool RequestPassword { get; set; }

		/// <summary>
		/// Held in a byte, so values above 255 can't be carried.
		/// </summary>
		public byte PercentComplete { get; set; }
	}
}
