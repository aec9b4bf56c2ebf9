/*
 * Describes one electronic type as read-only data: an id, an active flag, the module type, three
 * integer timing values and sixteen Has flags, one per optional device function. Implementers
 * supply only getters, so a type's settings cannot be changed through this interface.
 */
using GalraVia.Shared.Enums;

namespace GalraVia.Hardware.Interfaces
{
    /// <summary>
    /// Capability flags and timing settings of one electronic type, as the serial service and the
    /// facades read them.
    /// </summary>
    public interface IElectronicType
    {
        long Id { get; }
        bool IsActive { get; }
        ModuleType ModuleType { get; }
        /// <summary>
        /// The three timing values are plain integers, and the code that reads them decides their
        /// units.
        /// </summary>
        int TimeBetweenSendings { get; }
        int ResponseTimeOut { get; }
        int LifeCycleInterval { get; }
        bool HasCheckSum { get; }
        bool HasUnlockParameter { get; }
        bool HasDisableValve { get; }
        bool HasEnableValve { get; }
        bool HasLockParameter { get; }
        bool HasResetProcessValues { get; }
        bool HasResetOperationHourCounter { get; }
        bool HasResetValve { get; }
        bool HasLoadFactorySettings { get; }
        bool HasProcessValues { get; }
        bool HasMinMax { get; }
        bool HasCalibration { get; }
        bool HasErrorAcknowledgment { get; }
        bool HasResetParameter { get; }
        bool HasSaveParameter { get; }
        bool HasServiceFile { get; }
    }
}
