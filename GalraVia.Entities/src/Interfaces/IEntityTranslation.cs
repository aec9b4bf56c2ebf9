using GalraVia.Entities;

namespace GalraVia.Entities.Interfaces
{
    /// <summary>
    /// The interface for entity translation.
    /// </summary>
    public interface IEntityTranslation
    {
        /// <summary>
        /// The translation de.
        /// </summary>
        string TranslationDE { get; }

        /// <summary>
        /// The translation en.
        /// </summary>
        string TranslationEN { get; }

        /// <summary>
        /// The translation fr.
        /// </summary>
        string TranslationFR { get; }

        /// <summary>
        /// The translation es.
        /// </summary>
        string TranslationES { get; }

        /// <summary>
        /// The translation it.
        /// </summary>
        string TranslationIT { get; }
    }
}
