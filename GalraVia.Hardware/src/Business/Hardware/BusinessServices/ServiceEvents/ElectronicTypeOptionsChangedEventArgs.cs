/*
 * Lists the fourteen optional functions an electronic type offers, as booleans that all start
 * false. ElectronicTypeModel has the same flags plus HasLockParameter and HasUnlockParameter,
 * which this payload lacks.
 */
using GalraVia.Hardware.Interfaces;
using System;

namespace GalraVia.Business.Hardware.BusinessServices.ServiceEvents
{
    public class ElectronicTypeOptionsChangedEventArgs : EventArgs
    {
        public ElectronicTypeOptionsChangedEventArgs()
        {
            
        }

		public bool HasEnableValve { get; set; }
		public bool HasDisableValve { get; set; }
		public bool HasErrorAcknowledgment { get; set; }
		public bool HasSaveParameter { get; set; }
		public bool HasResetValve { get; set; }
		public bool HasLoadFactorySettings { get; set; }
		public bool HasResetParameter { get; set; }
		public bool HasServiceFile { get; set; }
		public bool HasResetProcessValues { get; set; }
		public bool HasResetOperationHourCounter { get; set; }
		public bool HasProcessValues { get; set; }
		public bool HasCheckSum { get; set; }
		public bool HasMinMax { get; set; }
		public bool HasCalibration { get; set; }


	}
}
