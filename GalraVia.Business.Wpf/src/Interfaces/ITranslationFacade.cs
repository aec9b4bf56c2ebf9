/*
 * Returns translations keyed by string, each holding one text per culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface ITranslationFacade
    {
        IDictionary<string, IDictionary<CultureInfo, string>> GetTranslations();
    }
}
