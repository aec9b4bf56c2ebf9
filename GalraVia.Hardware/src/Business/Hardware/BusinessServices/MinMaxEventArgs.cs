/*
 * Reports bounds for two channels, A and B, or a request to reset them, chosen by which
 * constructor is used.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class MinMaxEventArgs : EventArgs
	{
		public MinMaxEventArgs()
		{
			// The parameterless form means a reset; the four bounds stay 0 and carry no data.
			Reset = true;
		}

		public MinMaxEventArgs(int minA, int maxA, int minB, int maxB)
		{
			Reset = false;
			MinA = minA;
			MaxA = maxA;
			MinB = minB;
			MaxB = maxB;
		}

		public bool Reset { get; set; }

		public int MinA { get; set; }

		public int MaxA { get; set; }

		public int MinB { get; set; }

		public int MaxB { get; set; }


	}
}
