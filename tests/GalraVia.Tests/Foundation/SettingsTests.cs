/*
 * Checks which configuration Settings applies. Among the available configurations, the highest
 * Priority wins. When none is available, the one marked default applies even though it is
 * unavailable itself. Each Configuration writes its name into NamedConfigurations, so the winner
 * can be read back through NamedSettings.Name.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Shared.Settings;
using Xunit;

namespace GalraVia.Tests.Foundation
{
    public class SettingsTests
    {
        private class NamedConfigurations : BaseSettingConfigurations
        {
            public string Name { get; set; }
        }

        private class Configuration : ISettingConfiguration
        {
            private readonly string _name;
            private readonly bool _available;
            private readonly bool _default;

            public Configuration(string name, int priority, bool available, bool isDefault)
            {
                _name = name;
                Priority = priority;
                _available = available;
                _default = isDefault;
            }

            public int Priority { get; }
            public bool IsAvailable() => _available;
            public bool IsDefault() => _default;
            /// <summary>
            /// The cast needs the object that NamedSettings creates. Any other
            /// BaseSettingConfigurations would throw InvalidCastException here.
            /// </summary>
            public void Configure(BaseSettingConfigurations setting) => ((NamedConfigurations)setting).Name = _name;
        }

        private class NamedSettings : Settings
        {
            protected override BaseSettingConfigurations GetSettingConfigurations() => new NamedConfigurations();
            /// <summary>
            /// Reads Name from whichever configuration was applied to the NamedConfigurations
            /// instance.
            /// </summary>
            public string Name => GetSetting<string, NamedConfigurations>(x => x.Name);
        }

        private static string InForce(params Configuration[] configurations)
        {
            var settings = new NamedSettings();
            foreach (var configuration in configurations)
            {
                settings.AddSettings(configuration);
            }

            return settings.Name;
        }

        [Fact]
        public void HighestPriorityAvailableWinsElseTheDefault()
        {
            var fallback = new Configuration("default", 200, false, true);
            // The fallback's priority of 200 does not count because it is unavailable. Of the
            // available ones, "high" at 20 beats "low" at 10.
            Assert.Equal("high", InForce(fallback, new Configuration("low", 10, true, false), new Configuration("high", 20, true, false)));
            // Priority 300 does not help a configuration that is neither available nor default.
            // With no available configuration, the default fallback is used.
            Assert.Equal("default", InForce(new Configuration("unavailable", 300, false, false), fallback));
        }
    }
}
