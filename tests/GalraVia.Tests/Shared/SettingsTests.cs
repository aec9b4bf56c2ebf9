/*
 * Checks that the custom database path in settings.xml only holds while the saved
 * LastOpenedVersion equals the running version. Each test first writes the file by serialising
 * SettingsSaveModel and then loads it through UserSettings. xUnit makes a new instance for each
 * test, so the constructor and Dispose give every test its own empty folder and remove it
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GalraVia.Entities.FileSystem;
using GalraVia.Shared.Settings;
using Xunit;

namespace GalraVia.Tests.Shared
{
    public class SettingsTests : IDisposable
    {
        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens, which keeps the folders of separate runs
        /// apart. The trailing separator lets the file names below be joined on by plain
        /// concatenation.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "galravia-settings-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public SettingsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // A recursive delete also removes settings.xml and anything loading rewrote.
            Directory.Delete(_folder, true);
        }

        private void WriteSettingsFile(string lastOpenedVersion)
        {
            // Written as the settings service writes settings.xml.
            var model = new SettingsSaveModel { CustomDatabaseFilePath = "/data/custom.db", LastOpenedVersion = lastOpenedVersion, SavePath = "/data" };
            // The device interface is there so the rewrite test can check that the list survives.
            model.DeviceInterfaces.Add(new SettingDeviceInterfaceSaveDataModel { Name = "COM3", Activated = true, Position = 1 });
            using (var writer = new StreamWriter(_folder + "settings.xml"))
            {
                new XmlSerializer(typeof(SettingsSaveModel)).Serialize(writer, model);
            }
        }

        [Fact]
        public void DatabaseOverrideHoldsForTheVersionThatSavedIt()
        {
            // Stamping the running version makes the saved override count.
            WriteSettingsFile(DefaultSetting.GetVersion().ToString());

            Assert.Equal("/data/custom.db", new UserSettings("settings.xml", _folder).GetOverrideDBFilePath());
        }

        [Fact]
        public void AnotherVersionDropsTheOverrideAndRewritesTheFile()
        {
            // An old version string, expected to differ from DefaultSetting.GetVersion(), so
            // loading takes the mismatch path.
            WriteSettingsFile("0.0.0.1");

            // Loading is also expected to rewrite settings.xml, which the reader below checks.
            Assert.Null(new UserSettings("settings.xml", _folder).GetOverrideDBFilePath());

            UserSettingsModel saved;
            using (var reader = new StreamReader(_folder + "settings.xml"))
            {
                // The file is read back as UserSettingsModel, so the rewritten file must
                // deserialise into that type with the path cleared, the version restamped and the
                // other values kept.
                saved = (UserSettingsModel)new XmlSerializer(typeof(UserSettingsModel)).Deserialize(reader);
            }

            Assert.Null(saved.CustomDatabaseFilePath);
            Assert.Equal(DefaultSetting.GetVersion().ToString(), saved.LastOpenedVersion);
            Assert.Equal("/data", saved.SavePath);
            Assert.Equal("COM3", saved.DeviceInterfaces.Single().Name);
        }
    }
}
