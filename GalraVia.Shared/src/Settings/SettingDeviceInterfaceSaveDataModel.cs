namespace GalraVia.Entities.FileSystem
{
    /// <summary>
    /// One device interface (serial port) of settings.xml. It stands here rather than beside
    /// SettingsSaveModel in GalraVia.Entities because UserSettingsModel of this assembly needs it
    /// too; the namespace is kept, so its users see no change.
    /// </summary>
    public class SettingDeviceInterfaceSaveDataModel
    {
        public bool Activated { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
    }
}
