using GalraVia.Entities.Interfaces;

namespace GalraVia.Entities
{
    /// <summary>
    /// Class for bit values
    /// </summary>
    public class BitValue : BaseEntity, IEntityTranslation
    {
        /// <summary>
        /// The value.
        /// </summary>
        public long Value { get; set; }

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
        /// Associated bit encoding
        /// </summary>
        public virtual BitEncoding BitEncoding { get; set; }
    }
}
