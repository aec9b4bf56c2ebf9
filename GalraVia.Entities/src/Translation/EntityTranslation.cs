using System.Globalization;

using GalraVia.Entities.Interfaces;

namespace GalraVia.Entities.Translation
{
    /// <summary>
    /// A entity translation class.
    /// </summary>
    public class EntityTranslation
    {
        /// <summary>
        /// Gets the translation for the current culture.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="cultureInfo">The culture info.</param>
        /// <returns>The translation for the culture as string.</returns>
        public string GetTranslationForCulture(IEntityTranslation entity, CultureInfo cultureInfo)
        {
            var translation = string.Empty;

            // Only the language part counts, so en-GB and en-US both give TranslationEN. A null
            // cultureInfo throws here.
            switch (cultureInfo.TwoLetterISOLanguageName)
            {
                case "de":
                    translation = entity.TranslationDE;
                    break;
                case "en":
                    translation = entity.TranslationEN;
                    break;
                case "fr":
                    translation = entity.TranslationFR;
                    break;
                case "es":
                    translation = entity.TranslationES;
                    break;
                case "it":
                    translation = entity.TranslationIT;
                    break;
                // Any other language gives an empty string, with no fallback to English. A
                // translation the entity lacks comes back as null, not as empty.
                default:
                    translation = string.Empty;
                    break;
            }

            return translation;
        }
    }
}
