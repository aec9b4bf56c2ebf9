/*
 * Contract for translating string keys and enum values under a current culture that callers can
 * change.
 */
using System;
using System.Globalization;


namespace LanriRen.QUALARO.Shared.Translation
{
    public interface ITranslationEngine
    {
        CultureInfo CurrentCulture { get; }

        void SetCulture(CultureInfo culture);

        string TranslateString(string key);

        event EventHandler CultureChanged;

        string TranslateEnum(Enum enumValue);
    }
}
