/*
 * Checks the translation engine over the resource provider. Strings and enum values come out in
 * the culture set last, and a culture switch raises CultureChanged once. An unknown key falls back
 * to the key itself, and enum values are found under other spellings of their names.
 */
using System.Globalization;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Resources;
using LanriRen.QUALARO.Shared.Translation;
using Xunit;

namespace GalraVia.Tests.Shared
{
    public class LanguageTests
    {
        [Fact]
        public void TranslatesKeysAndEnumValuesInGermanThenSwitchesToEnglish()
        {
            // Each test builds its own engine, so the culture set here stays in this test.
            var engine = new TranslationEngine(new ResourceProvider());
            engine.SetCulture(new CultureInfo("de-DE"));

            Assert.Equal("Abbrechen", engine.TranslateString("Cancel"));
            Assert.Equal("Rampen", engine.TranslateEnum(ControlType.Ramps));

            // The handler is attached only after the first SetCulture, so the count covers just
            // the switch to en-GB.
            int raised = 0;
            engine.CultureChanged += (s, e) => raised++;
            engine.SetCulture(new CultureInfo("en-GB"));

            Assert.Equal(1, raised);
            Assert.Equal("Cancel", engine.TranslateString("Cancel"));
            Assert.Equal("Ramps", engine.TranslateEnum(ControlType.Ramps));
        }

        [Fact]
        public void UnknownKeyGivesTheKeyAndUnknownEnumTextGivesTheName()
        {
            var engine = new TranslationEngine(new ResourceProvider());
            engine.SetCulture(new CultureInfo("de-DE"));

            // An unknown key comes back unchanged, not as null or an empty string.
            Assert.Equal("NoSuchKey", engine.TranslateString("NoSuchKey"));
            // The expected result is the enum member's own name, the fallback when no text is
            // found for it.
            Assert.Equal("Kick", engine.TranslateEnum(RampTypeEnum.Kick));
        }

        [Fact]
        public void EnumValueWithSeveralSpellingsFindsItsText()
        {
            var engine = new TranslationEngine(new ResourceProvider());
            engine.SetCulture(new CultureInfo("de-DE"));

            // The texts stand under ControlLoopOne, VoltageSlider and armed.
            Assert.Equal("Regelkreis 1", engine.TranslateEnum(ControlType.ControlLoop1));
            Assert.Equal("Spannungsschieber", engine.TranslateEnum(ControlType.Voltage_Slider));
            Assert.Equal("Bereit zum Auslösen", engine.TranslateEnum(BlindOscilloscopeState.Observed2));
        }
    }
}
