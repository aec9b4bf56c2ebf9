/*
 * Turns a list of raw string values into an observable collection of NamedValue<T>, keeping only
 * the values that match an entry in the supplied valid-value list. Each string is converted to T
 * and looked up among the valid entries. The matching entry supplies the flags, a culture-specific
 * display name, a change message and, for string entries, additional text. The language is read
 * from Translation.Engine.CurrentCulture at call time, so the same input yields different texts
 * under different UI cultures.
 */
namespace GalraVia.Business.Wpf.Mappings
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    using GalraVia.Entities;
    using GalraVia.Models.Wpf.Parameters;

    using LanriRen.QUALARO.Shared.Translation;

    /// <summary>
    /// Base parameter array mapper.
    /// </summary>
    /// <typeparam name="T">Type of numVal.</typeparam>
    public class BaseRangeParameterModelProfile<T>
    {
        /// <summary>
        /// Gets named value.
        /// </summary>
        /// <param name="parameter">Parameter.</param>
        /// <param name="values">Values.</param>
        /// <param name="parameterValidValues">Parameter Valid numVal.</param>
        /// <returns>Observable collection.</returns>
        public static ObservableCollection<NamedValue<T>> GetNamedValue(Parameter parameter, IList<string> values, IEnumerable<BaseParameterValidValue<T>> parameterValidValues)
        {
            // A new collection is built on every call; it is returned empty when values is empty
            // or when no string matches a valid entry.
            var namedValues = new ObservableCollection<NamedValue<T>>();

            foreach (var stringValue in values)
            {
                // Conversion uses Convert.ChangeType with the current thread culture: for T = int,
                // "5" becomes 5, while "abc" throws a FormatException that ends the whole mapping.
                var value = (T)System.Convert.ChangeType(stringValue, typeof(T));

                // Matching relies on T's Equals, so int 5 matches an entry whose Value is 5. If
                // several entries share a value, only the first in sequence order is used. The
                // sequence is enumerated again for every input string.
                var validValue = parameterValidValues.Where(x => x.Value.Equals(value)).FirstOrDefault();

                var namedValue = new NamedValue<T>
                {
                    Value = value,
                    Name = value.ToString()
                };

                // A string with no matching valid entry is skipped, so the result can be shorter
                // than values.
                if (validValue != null)
                {
                    // The parameter argument only decides whether the four flags are copied from
                    // the valid entry; when it is null they keep NamedValue's defaults.
                    if (parameter != null)
                    {
                        namedValue.GalraViaExpert = validValue.GalraViaExpert;
                        namedValue.GalraViaUser = validValue.GalraViaUser;
                        namedValue.GalraViaService = validValue.GalraViaService;
                        namedValue.GalraViaDeveloper = validValue.GalraViaDeveloper;
                    }

                    if (validValue != null)
                    {
                        // Culture names are compared exactly, so a culture such as de-AT skips
                        // this branch and ends in the English fallback.
                        if (Translation.Engine.CurrentCulture.Name == "de-DE")
                        {
                            namedValue.Name = validValue.TranslationDE;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationDE;

                            // AdditionalText is set only for string valid entries; for other entry
                            // types it keeps its default.
                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextDE;
                            }
                        }
                        else if (Translation.Engine.CurrentCulture.Name == "en-GB")
                        {
                            namedValue.Name = validValue.TranslationEN;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationEN;

                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextEN;
                            }
                        }
                        else if (Translation.Engine.CurrentCulture.Name == "fr-FR")
                        {
                            namedValue.Name = validValue.TranslationFR;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationFR;

                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextFR;
                            }
                        }
                        else if (Translation.Engine.CurrentCulture.Name == "es-ES")
                        {
                            namedValue.Name = validValue.TranslationES;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationES;

                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextES;
                            }
                        }
                        else if (Translation.Engine.CurrentCulture.Name == "it-IT")
                        {
                            namedValue.Name = validValue.TranslationIT;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationIT;

                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextIT;
                            }
                        }
                        else
                        {
                            // Any culture other than the five listed gets the English texts, the
                            // same as en-GB.
                            namedValue.Name = validValue.TranslationEN;
                            namedValue.ChangeMessage = validValue.ChangeMessageTranslationEN;

                            if (validValue is ParameterValidStringValue && validValue != null)
                            {
                                namedValue.AdditionalText = (validValue as ParameterValidStringValue).AdditionalTextEN;
                            }
                        }
                    }

                    // Items keep the order of values, and a repeated input string adds a repeated
                    // entry.
                    namedValues.Add(namedValue);
                }
            }

            return namedValues;
        }
    }
}
