using System.Collections.Generic;

using GalraVia.Entities.Interfaces;

namespace GalraVia.Entities
{
    /// <summary>
    /// The CustomerArea entity class.
    /// </summary>
    public class CustomerArea : BaseEntity, IEntityTranslation
    {
        /// <summary>
        /// The ctor.
        /// </summary>
        public CustomerArea()
        {
            // Empty set so parameters can be linked at once. Each ParameterCustomerArea row ties
            // one parameter to this area through ParameterId and CustomerAreaId. The five
            // translations let EntityTranslation pick a label for the area.
            ParameterCustomerAreas = new HashSet<ParameterCustomerArea>();
        }

        /// <summary>
        /// The navigation property together with CustomerAreaId.
        /// </summary>
        public virtual ICollection<ParameterCustomerArea> ParameterCustomerAreas { get; set; }


        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The password.
        /// </summary>
        public string Password { get; set; }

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
        /// The translation it.
        /// </summary>
        public string TranslationIT { get; set; }

        /// <summary>
        /// The translation es.
        /// </summary>
        public string TranslationES { get; set; }
    }
}
