using System.Collections.Generic;
using GalraVia.Entities.Interfaces;

namespace GalraVia.Entities
{
    /// <summary>
    /// A class for bit encoding
    /// </summary>
    public class BitEncoding : BaseEntity, IEntityTranslation
    {
        /// <summary>
        /// The bit number.
        /// </summary>
        public long BitNumber { get; set; }

        /// <summary>
        /// The translation in german.
        /// </summary>
        public string TranslationDE { get; set; }

        /// <summary>
        /// The translation in english.
        /// </summary>
        public string TranslationEN { get; set; }

        /// <summary>
        /// The translation in french.
        /// </summary>
        public string TranslationFR { get; set; }

        /// <summary>
        /// The translation in spanish.
        /// </summary>
        public string TranslationES { get; set; }

        /// <summary>
        /// The translation in italian.
        /// </summary>
        public string TranslationIT { get; set; }

        /// <summary>
        /// The associated parameter.
        /// </summary>
        public virtual Parameter Parameter { get; set; }

        /// <summary>
        /// The associated BitValue
        /// </summary>
        public virtual ICollection<BitValue> BitValues { get; set; }

        /// <summary>
        /// Labels one bit of a parameter's value by BitNumber, and each BitValue below it labels
        /// one value of that bit in five languages.
        /// </summary>
        public BitEncoding()
        {
            // Starts empty rather than null, so BitValues can be added or enumerated straight
            // away.
            BitValues = new HashSet<BitValue>();
        }
    }
}
