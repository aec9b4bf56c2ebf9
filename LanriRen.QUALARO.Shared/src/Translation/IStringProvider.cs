using System.Globalization;

namespace LanriRen.QUALARO.Shared.Translation
{
    /// <summary>
    /// A source of translated texts; returns null for a key it does not know.
    /// </summary>
    public interface IStringProvider
    {
        string GetString(string name, CultureInfo culture);
    }
}
