/*
 * Wraps a single integer for events; the parameterless constructor leaves Value at 0.
 */
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class IntValueEventArgs : EventArgs
	{
		public IntValueEventArgs()
		{
		}

		public IntValueEventArgs(int value)
		{
			Value = value;
		}

		public int Value { get; set; }
	}
}
