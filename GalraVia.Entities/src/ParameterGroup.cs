using System.Collections.Generic;

using GalraVia.Entities.Interfaces;

using GalraVia.Shared.Enums;

namespace GalraVia.Entities
{
    /// <summary>
    /// The report group entity class.
    /// </summary>
    public class ParameterGroup : BaseEntity, IEntityTranslation
    {
        public ParameterGroup()
        {
            // Both sets start empty. ElectronicTypes holds join rows, so a type is linked by
            // adding an ElectronicTypeParameterGroup.
            Parameters = new HashSet<Parameter>();
            ElectronicTypes = new HashSet<ElectronicTypeParameterGroup>();
        }

        /// <summary>
        /// These settings belong to the group, so every electronic type linked through
        /// ElectronicTypes shares them.
        /// </summary>
        public ControlType ControlType { get; set; }
        public bool IsDeviceModelGroup { get; set; }
        public string Identifier { get; set; }

        /// <summary>
        /// The navigation property together with ParameterGroup_Id.
        /// </summary>
        public virtual ICollection<Parameter> Parameters { get; set; }

        /// <summary>
        /// The many to many navigation property together with parameter groups
        /// </summary>
        public virtual ICollection<ElectronicTypeParameterGroup> ElectronicTypes { get; set; }


        /// <summary>
        /// The translation de.
        /// </summary>
        public string TranslationDE { get; set; }

        /// <summary>
        /// The translation en.
        /// </summary>
        public string TranslationEN { get; set; }

        /// <summary>
        /// The translation fr.
        /// </summary>
        public string TranslationFR { get; set; }

        /// <summary>
        /// The translation es.
        /// </summary>
        public string TranslationES { get; set; }

        /// <summary>
        /// The translation it.
        /// </summary>
        public string TranslationIT { get; set; }
    }
}
