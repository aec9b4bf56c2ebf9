/*
 * Exposes the settings version and accepts candidate configurations to choose from.
 */
using System;

namespace LanriRen.QUALARO.Shared.Settings
{
    public interface ISettings
    {
        Version Version { get; }

        void AddSettings(ISettingConfiguration settingConfiguration);
    }
}
