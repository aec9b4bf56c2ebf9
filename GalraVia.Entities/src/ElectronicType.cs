using System.Collections.Generic;
using GalraVia.Shared.Enums;

namespace GalraVia.Entities
{
    /// <summary>
    /// The electronic type class.
    /// </summary>
    public class ElectronicType : BaseEntity
    {
        /// <summary>
        /// One firmware type: its version and device code, Has flags for the device functions it
        /// offers, and three timing values for talking to the device. ModuleType is nullable, so a
        /// type may have no module type.
        /// </summary>
        public ElectronicType()
        {
            // All four collections start empty, so a new type can be filled or enumerated without
            // null checks. The public setters still allow them to be replaced.
            Parameters = new HashSet<Parameter>();
            // ParameterSets and ParameterGroups hold join rows rather than sets or groups, so
            // reach the target through each row's navigation property.
            ParameterSets = new HashSet<ElectronicTypeParameterSet>();
            ParameterGroups = new HashSet<ElectronicTypeParameterGroup>();
            // CodeTranslations are texts found by their Key and belong to this firmware type only.
            CodeTranslations = new HashSet<CodeTranslation>();
        }

        /// <summary>
        /// The firmware version.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// A code (additional information) provide from the device.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Is the firmware active.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// The modul type of the firmware.
        /// </summary>
        public ModuleType? ModuleType { get; set; }

        /// <summary>
        /// Use enable valve function.
        /// </summary>
        public bool HasEnableValve { get; set; }

        /// <summary>
        /// Use disable valve function.
        /// </summary>
        public bool HasDisableValve { get; set; }

        /// <summary>
        /// Use error acknowledgment function.
        /// </summary>
        public bool HasErrorAcknowledgment { get; set; }

        /// <summary>
        /// Use save parameter function.
        /// </summary>
        public bool HasSaveParameter { get; set; }

        /// <summary>
        /// Use reset valve function.
        /// </summary>
        public bool HasResetValve { get; set; }

        /// <summary>
        /// Use load factory settings function.
        /// </summary>
        public bool HasLoadFactorySettings { get; set; }

        /// <summary>
        /// Use reset parameter function.
        /// </summary>
        public bool HasResetParameter { get; set; }

        /// <summary>
        /// Use service file function.
        /// </summary>
        public bool HasServiceFile { get; set; }

        /// <summary>
        /// Use reset process values function.
        /// </summary>
        public bool HasResetProcessValues { get; set; }

        /// <summary>
        /// Use reset operation hour counter function.
        /// </summary>
        public bool HasResetOperationHourCounter { get; set; }

        /// <summary>
        /// Use process values function.
        /// </summary>
        public bool HasProcessValues { get; set; }

        /// <summary>
        /// Use checksum function.
        /// </summary>
        public bool HasCheckSum { get; set; }

        /// <summary>
        /// The citect min max parameter property.
        /// </summary>
        public bool HasMinMax { get; set; }

        /// <summary>
        /// Use calibration function.
        /// </summary>
        public bool HasCalibration { get; set; }

        /// <summary>
        /// Use lock parameter function.
        /// </summary>
        public bool HasLockParameter { get; set; }

        /// <summary>
        /// Use unlock parameter function.
        /// </summary>
        public bool HasUnlockParameter { get; set; }

        /// <summary>
        /// The response time out.
        /// </summary>
        public int ResponseTimeOut { get; set; }

        /// <summary>
        /// The time between sendings.
        /// </summary>
        public int TimeBetweenSendings { get; set; }

        /// <summary>
        /// The life cycle interval.
        /// </summary>
        public int LifeCycleInterval { get; set; }

        /// <summary>
        /// The navigation property to the Product picture.
        /// </summary>
        public virtual ProductPicture ProductPicture { get; set; }

        /// <summary>
        /// The navigation property together with Unit_Id.
        /// </summary>
        public virtual ICollection<Parameter> Parameters { get; set; }

        /// <summary>
        /// The navigation property together with Unit_Id.
        /// </summary>
        public virtual ICollection<ElectronicTypeParameterSet> ParameterSets { get; set; }

        /// <summary>
        /// All groups for table production
        /// </summary>
        public virtual ICollection<ElectronicTypeParameterGroup> ParameterGroups { get; set; }

        /// <summary>
        /// Translations for errorcodes, statemachine and applicationmessages (DataManager)
        /// </summary>
        public virtual ICollection<CodeTranslation> CodeTranslations { get; set; }
    }
}
