/*
 * Serves configuration values from a single chosen ISettingConfiguration. On the first read, under
 * the lock, it picks the available configuration with the highest priority, or otherwise the first
 * one marked default. That configuration fills a fresh value set created by the derived class, and
 * the set is cached until AddSettings clears it. Each read compiles the given lambda and applies
 * it to the cached set, cast to the type the caller names, so derived classes expose their own
 * values through GetSetting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace LanriRen.QUALARO.Shared.Settings
{
    /// <summary>
    /// Holds the added configurations and serves the values of the one in force: the available
    /// configuration with the highest priority, otherwise the default one. It is chosen and
    /// configured on the first read.
    /// </summary>
    public abstract class Settings : ISettings
    {
        private readonly List<ISettingConfiguration> _settingConfigurations = new List<ISettingConfiguration>();
        private readonly object _lock = new object();
        /// <summary>
        /// Null means no configuration has been chosen yet; the next read chooses one and fills
        /// this set.
        /// </summary>
        private BaseSettingConfigurations _configuration;

        public Version Version
        {
            get { return GetSetting<Version, BaseSettingConfigurations>(x => x.Version); }
        }

        /// <summary>
        /// Creates the empty value set that the chosen configuration fills.
        /// </summary>
        protected abstract BaseSettingConfigurations GetSettingConfigurations();

        public void AddSettings(ISettingConfiguration settingConfiguration)
        {
            lock (_lock)
            {
                _settingConfigurations.Add(settingConfiguration);
                // A configuration added after a read could outrank the one in force, so the cache
                // is cleared and the next read chooses again among all added configurations.
                _configuration = null;
            }
        }

        protected TResult GetSetting<TResult, TConfig>(Expression<Func<TConfig, TResult>> setting)
            where TConfig : BaseSettingConfigurations
        {
            // The lambda is compiled on every read. The cast throws InvalidCastException if
            // GetSettingConfigurations returned a set that is not a TConfig.
            return setting.Compile()((TConfig)GetConfiguration());
        }

        private BaseSettingConfigurations GetConfiguration()
        {
            lock (_lock)
            {
                if (_configuration == null)
                {
                    // IsAvailable and IsDefault are called again each time the cache is empty.
                    // OrderByDescending is stable, so among available configurations of equal
                    // priority the one added first wins.
                    ISettingConfiguration inForce = _settingConfigurations
                                                        .Where(x => x.IsAvailable())
                                                        .OrderByDescending(x => x.Priority)
                                                        .FirstOrDefault()
                                                    ?? _settingConfigurations.FirstOrDefault(x => x.IsDefault());
                    if (inForce == null)
                    {
                        // An empty list also ends here, because both queries then return null.
                        throw new InvalidOperationException("No setting configuration is available and none is the default.");
                    }

                    BaseSettingConfigurations configuration = GetSettingConfigurations();
                    // The set is stored only after Configure returns, so if Configure throws,
                    // _configuration stays null and the next read tries the choice again.
                    inForce.Configure(configuration);
                    _configuration = configuration;
                }

                return _configuration;
            }
        }
    }
}
