using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf
{
    /// <summary>
    /// The texts of the database (key, then culture) as a source of the translation engine; it knows
    /// no key until the table is loaded after the database has booted.
    /// </summary>
    public class DatabaseStringProvider : IStringProvider
    {
        private IDictionary<string, IDictionary<CultureInfo, string>> _translations = new Dictionary<string, IDictionary<CultureInfo, string>>();

        public void Load(IDictionary<string, IDictionary<CultureInfo, string>> translations)
        {
            _translations = translations;
        }

        /// <summary>
        /// The table holds specific cultures (de-DE, en-GB, ...), the program chooses neutral ones
        /// (de, en): the exact culture wins, else one of the same language. An empty text counts as
        /// none.
        /// </summary>
        public string GetString(string name, CultureInfo culture)
        {
            if (name == null || !_translations.TryGetValue(name, out var texts))
            {
                return null;
            }

            string text = texts.Where(x => x.Key.Equals(culture)).Select(x => x.Value).FirstOrDefault();
            if (string.IsNullOrEmpty(text))
            {
                text = texts.Where(x => x.Key.TwoLetterISOLanguageName == culture.TwoLetterISOLanguageName).Select(x => x.Value).FirstOrDefault(x => !string.IsNullOrEmpty(x));
            }

            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
