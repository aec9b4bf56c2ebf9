using GalraVia.Shared.Enums;

namespace GalraVia.Entities
{
    /// <summary>
    /// A class for T Value
    /// </summary>
    /// <typeparam name="T">string || double</typeparam>
    public class BaseParameterValidValue<T> : BaseEntity
    {
        /// <summary>
        /// The value.
        /// </summary>
        public T Value { get; set; }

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
        /// The associated galraViaExpert enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaExpert { get; set; }

        /// <summary>
        /// The associated galraViaUser enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaUser { get; set; }

        /// <summary>
        /// The associated galraViaService enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaService { get; set; }

        /// <summary>
        /// The associated galraViaDeveloper enum.
        /// </summary>
        public GalraViaRightsEnum GalraViaDeveloper { get; set; }

        /// <summary>
        /// The change message translationDE.
        /// </summary>
        public string ChangeMessageTranslationDE { get; set; }

        /// <summary>
        /// The change message translationEN.
        /// </summary>
        public string ChangeMessageTranslationEN { get; set; }

        /// <summary>
        /// The change message translationFR.
        /// </summary>
        public string ChangeMessageTranslationFR { get; set; }

        /// <summary>
        /// The change message translationES.
        /// </summary>
        public string ChangeMessageTranslationES { get; set; }

        /// <summary>
        /// The change message translationIT.
        /// </summary>
        public string ChangeMessageTranslationIT { get; set; }
    }
}
