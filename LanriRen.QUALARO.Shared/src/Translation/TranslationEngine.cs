using System;
using System.Collections.Generic;
using System.Globalization;

namespace LanriRen.QUALARO.Shared.Translation
{
    /// <summary>
    /// Looks a key up in the string sources in the order given, in the current culture; a key
    /// that no source knows is returned as it is.
    /// </summary>
    public class TranslationEngine : ITranslationEngine
    {
        private readonly IList<IStringProvider> _stringProviders;
        private CultureInfo _currentCulture;

        public TranslationEngine(params IStringProvider[] stringProviders)
        {
            _stringProviders = stringProviders;
            _currentCulture = CultureInfo.CurrentUICulture;
        }

        public CultureInfo CurrentCulture
        {
            get { return _currentCulture; }
        }

        public event EventHandler CultureChanged;

        public void SetCulture(CultureInfo culture)
        {
            _currentCulture = culture;
            CultureChanged?.Invoke(this, EventArgs.Empty);
        }

        public string TranslateString(string key)
        {
            return Find(key) ?? key;
        }

        /// <summary>
        /// Keys are "Namespace.Type.Value", or "Namespace.Value"; without a text the value's
        /// name is returned.
        /// </summary>
        public string TranslateEnum(Enum enumValue)
        {
            Type type = enumValue.GetType();
            return Find(type.FullName + "." + enumValue)
                   ?? Find(type.Namespace + "." + enumValue)
                   ?? enumValue.ToString();
        }

        private string Find(string key)
        {
            foreach (IStringProvider stringProvider in _stringProviders)
            {
                string text = stringProvider.GetString(key, _currentCulture);
                if (text != null)
                {
                    return text;
                }
            }

            return null;
        }
    }
}
