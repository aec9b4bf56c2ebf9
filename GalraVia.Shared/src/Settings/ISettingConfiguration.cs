namespace GalraVia.Shared.Settings
{
    /// <summary>
    /// Marks the configurations of this application; the business module registers every class of
    /// this assembly that implements it.
    /// </summary>
    public interface ISettingConfiguration : LanriRen.QUALARO.Shared.Settings.ISettingConfiguration
    {
    }
}
