/*
 * Signals that data loading finished, optionally naming the electronic type it concerns and
 * whether error reactions should be reloaded.
 */
using GalraVia.Hardware.Interfaces;
using System;

namespace GalraVia.Business.Hardware.BusinessServices
{
	public class DataLoadingCompleteEventArgs : EventArgs
	{
		/// <summary>
		/// Leaves ElectronicType null and ReloadErrorReactions false.
		/// </summary>
		public DataLoadingCompleteEventArgs()
		{

		}

		public DataLoadingCompleteEventArgs(IElectronicType electronicType, bool reloadErrorReactions)
		{
			ElectronicType = electronicType;
			ReloadErrorReactions = reloadErrorReactions;
		}

		public IElectronicType ElectronicType { get; set; }
		public bool ReloadErrorReactions { get; set; }
	}
}
