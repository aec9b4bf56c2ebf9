/*
 * Settable implementation of IElectronicType holding module type, three timing integers, an id,
 * IsActive and sixteen capability flags. It has no logic; whatever fills it decides the values,
 * and every flag starts false.
 */
using GalraVia.Hardware.Interfaces;
using GalraVia.Shared.Enums;

namespace GalraVia.Hardware.Models
{
    public class ElectronicTypeModel : IElectronicType
    {
		public bool IsActive { get; set; }
		public ModuleType ModuleType
		{
			get; set;
		}

		/// <summary>
		/// These timing values are plain integers defaulting to 0; no unit is fixed here.
		/// </summary>
		public int TimeBetweenSendings { get; set; }

		public int ResponseTimeOut { get; set; }

		public int LifeCycleInterval { get; set; }

		public bool HasCheckSum { get; set; }

		public bool HasUnlockParameter { get; set; }
		public bool HasDisableValve { get; set; }
		public bool HasEnableValve { get; set; }
		public bool HasLockParameter { get; set; }
		public bool HasResetProcessValues { get; set; }
		public bool HasResetOperationHourCounter { get; set; }
		public bool HasResetValve { get; set; }
		public bool HasLoadFactorySettings { get; set; }
		public bool HasProcessValues { get; set; }
		public bool HasMinMax { get; set; }
		public bool HasCalibration { get; set; }
		public bool HasErrorAcknowledgment { get; set; }
		public bool HasResetParameter { get; set; }
		public bool HasSaveParameter { get; set; }
		public bool HasServiceFile { get; set; }
		public long Id { get; set; }
	}
}
