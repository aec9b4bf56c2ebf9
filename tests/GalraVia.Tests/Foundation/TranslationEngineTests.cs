/*
 * Checks TranslationEngine against two dictionary-backed providers. Setting a culture raises
 * CultureChanged once. A string is taken from the first provider that has it, and a name that no
 * provider knows comes back unchanged. An enum is found under its full type name and member or
 * under its namespace and member; otherwise it comes back as the member name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanriRen.QUALARO.Shared.Translation;
using Xunit;

namespace GalraVia.Tests.Foundation
{
    public class TranslationEngineTests
    {
        private class DictionaryProvider : IStringProvider
        {
            private readonly Dictionary<string, string> _texts;

            public DictionaryProvider(Dictionary<string, string> texts)
            {
                _texts = texts;
            }

            public string GetString(string name, CultureInfo culture)
            {
                // Keys join the culture name and the text name, e.g. "de-DE:Yes". A missing key
                // returns null, which lets the engine go on to the next provider.
                return _texts.TryGetValue(culture.Name + ":" + name, out var text) ? text : null;
            }
        }

        [Fact]
        public void LooksUpSourcesInOrderInTheCurrentCultureAndFallsBack()
        {
            var engine = new TranslationEngine(
                new DictionaryProvider(new Dictionary<string, string> { ["de-DE:Yes"] = "Ja" }),
                new DictionaryProvider(new Dictionary<string, string>
                {
                    ["de-DE:Yes"] = "Jawohl",
                    ["de-DE:No"] = "Nein",
                    ["de-DE:System.DayOfWeek.Monday"] = "Montag",
                    ["de-DE:System.Tuesday"] = "Dienstag"
                }));
            int changes = 0;
            // Counts CultureChanged events, so the assert can require exactly one for a single
            // SetCulture call.
            engine.CultureChanged += (s, e) => changes++;

            engine.SetCulture(new CultureInfo("de-DE"));

            Assert.Equal(1, changes);
            // "Yes" is in both providers, and the first one's "Ja" wins over "Jawohl". "Maybe" is
            // in neither provider and is returned as given.
            Assert.Equal(new[] { "Ja", "Nein", "Maybe" }, new[] { engine.TranslateString("Yes"), engine.TranslateString("No"), engine.TranslateString("Maybe") });
            Assert.Equal(new[] { "Montag", "Dienstag", "Friday" },
                new[] { engine.TranslateEnum(DayOfWeek.Monday), engine.TranslateEnum(DayOfWeek.Tuesday), engine.TranslateEnum(DayOfWeek.Friday) });
        }
    }
}
