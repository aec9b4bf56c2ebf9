namespace LanriRen.QUALARO.Shared.Settings
{
    /// <summary>
    /// One candidate configuration; <see cref="Settings"/> picks the one in force.
    /// </summary>
    public interface ISettingConfiguration
    {
        /// <summary>
        /// Among available configurations the highest priority wins.
        /// </summary>
        int Priority { get; }

        bool IsAvailable();

        /// <summary>
        /// Used when no configuration is available.
        /// </summary>
        bool IsDefault();

        void Configure(BaseSettingConfigurations setting);
    }
}
