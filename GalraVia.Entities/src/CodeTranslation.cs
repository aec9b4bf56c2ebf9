namespace GalraVia.Entities
{
    /// <summary>
    /// The code translation entity class to translate
    /// </summary>
    public class CodeTranslation : BaseEntity
    {
        /// <summary>
        /// The code translation key. (Code from DataManager)
        /// </summary>
        public string Key { get; set; }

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
        /// The navigation property together with ElectronicType_Id.
        /// </summary>
        public virtual ElectronicType ElectronicType { get; set; }
    }
}
