using GalraVia.Entities.Interfaces;
using System.Collections.Generic;

namespace GalraVia.Entities
{
    /// <summary>
    /// The sub group from parameter groups
    /// </summary>
    public class ParameterSubGroup : BaseEntity, IEntityTranslation
    {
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

        /// <summary>
        /// The navigation property together with ParameterGroup_Id.
        /// </summary>
        public virtual ICollection<Parameter> Parameters { get; set; }

    }
}
