using System;

namespace LanriRen.QUALARO.Shared.Settings
{
    /// <summary>
    /// The values a configuration fills in; applications derive their own set of values.
    /// </summary>
    public class BaseSettingConfigurations
    {
        public Version Version { get; set; }
    }
}
