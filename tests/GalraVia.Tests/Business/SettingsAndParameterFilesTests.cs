/*
 * Exercises SettingsService and ParameterFilesService as resolved from a BusinessKernel, whose
 * temporary folder receives settings.xml, RecentParameterFiles.xml and the parameter files. Each
 * test builds its own kernel, so no file carries over from one test to the next. Each test saves
 * through a service, then reads back through a service resolved again or, for the database path,
 * through UserSettings directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraVia.Business.Services;
using GalraVia.Entities.FileSystem;
using Xunit;

namespace GalraVia.Tests.Business
{
    public class SettingsAndParameterFilesTests
    {
        [Fact]
        public void SettingsAreSavedToSettingsXmlAndReadBackKeepingOnlyPortsThatExist()
        {
            using (var business = new BusinessKernel())
            {
                var settingsService = business.Get<SettingsService>();
                var defaults = settingsService.Load();
                // The default linearisation path is expected inside the kernel's temporary folder,
                // which BusinessKernel sets as both AppDataPath and CommonAppPath.
                Assert.Equal(Path.Combine(business.Folder, "LIN"), defaults.LinearizationSavePath);
                Assert.Equal("en-GB", defaults.CultureInfo);

                string port = Path.Combine(business.Folder, "ttyValve");
                // An empty file gives the port name a path that exists, while COM-gone names
                // nothing on disk; Load is expected to drop only COM-gone.
                File.WriteAllText(port, string.Empty);
                settingsService.Save(new SettingsSaveModel
                {
                    DeviceInterfaces = new List<SettingDeviceInterfaceSaveDataModel>
                    {
                        new SettingDeviceInterfaceSaveDataModel { Name = "COM-gone", Activated = true, Position = 1 },
                        new SettingDeviceInterfaceSaveDataModel { Name = port, Activated = false, Position = 2 }
                    },
                    CultureInfo = "de-DE",
                    IsLicenseAgreementAccept = true
                });

                Assert.True(File.Exists(Path.Combine(business.Folder, "settings.xml")));
                var loaded = business.Get<SettingsService>().Load();
                Assert.Equal("de-DE", loaded.CultureInfo);
                Assert.True(loaded.IsLicenseAgreementAccept);
                Assert.DoesNotContain(loaded.DeviceInterfaces, x => x.Name == "COM-gone");
                var kept = loaded.DeviceInterfaces.Single(x => x.Name == port);
                Assert.False(kept.Activated);
                // The kept interface was saved with Position 2 but is expected back at 1: once
                // COM-gone is dropped, positions are expected to start from 1 again.
                Assert.Equal(1, kept.Position);
            }
        }

        [Fact]
        public void ACustomDatabasePathSavedOnAFreshInstallHoldsAtTheNextStart()
        {
            using (var business = new BusinessKernel())
            {
                var settingsService = business.Get<SettingsService>();
                var settings = settingsService.Load();
                settings.CustomDatabaseFilePath = "/data/custom.db";
                settingsService.Save(settings);

                // UserSettings reads settings.xml from the folder given with a trailing separator.
                // The saved path is only stored text; no file is created there.
                Assert.Equal("/data/custom.db", new GalraVia.Shared.Settings.UserSettings("settings.xml", business.Folder + Path.DirectorySeparatorChar).GetOverrideDBFilePath());
            }
        }

        [Fact]
        public void SavedParameterFilesReadBackAndTheRecentListKeepsTheNewestSix()
        {
            using (var business = new BusinessKernel())
            {
                var files = business.Get<ParameterFilesService>();
                for (int i = 1; i <= 7; i++)
                {
                    // Valve1 to Valve7 are saved in order. Each gets FW "1." plus its number and
                    // one parameter A3 holding that number, so Valve3 reads back as 1.3 and 3.
                    files.SaveParameterFile(new ParameterFileDataModel
                    {
                        Filename = Path.Combine(business.Folder, "Valve" + i + ".pxdx"),
                        DeviceCode = "DFPD",
                        FW = "1." + i,
                        Parameters = new List<ParameterDataPair> { new ParameterDataPair { ParameterKey = "A3", ParameterValue = i.ToString() } }
                    });
                }

                // The expected list holds only if each save puts its file at the front. Seven
                // saves would leave Valve7 down to Valve2, six entries with Valve1 dropped;
                // updating with Valve5 then moves it to the front without adding a seventh.
                files.UpdateRecentParameterFiles(new RecentParameterFileDataModel { FileLocation = Path.Combine(business.Folder, "Valve5.pxdx"), Filename = "Valve5.pxdx" });

                Assert.True(File.Exists(Path.Combine(business.Folder, "RecentParameterFiles.xml")));
                var recent = business.Get<ParameterFilesService>().LoadRecentParameterFiles();
                Assert.Equal(new[] { "Valve5.pxdx", "Valve7.pxdx", "Valve6.pxdx", "Valve4.pxdx", "Valve3.pxdx", "Valve2.pxdx" }, recent.Select(x => x.Filename));

                var read = files.LoadParameterFile(new FileInfo(Path.Combine(business.Folder, "Valve3.pxdx")));
                Assert.Equal(new[] { "DFPD", "1.3", "A3", "3" }, new[] { read.DeviceCode, read.FW, read.Parameters[0].ParameterKey, read.Parameters[0].ParameterValue });
            }
        }

        [Fact]
        public void AnObsoleteFileNeedsItsDeviceCodeLine()
        {
            using (var business = new BusinessKernel())
            {
                var files = business.Get<ParameterFilesService>();
                var withCode = new FileInfo(Path.Combine(business.Folder, "old.pxd"));
                // Obsolete lines are key=value pairs. bez1 supplies the device code, bez2 is
                // expected to be dropped, A3=12 becomes the only parameter, and the line without
                // '=' is skipped.
                File.WriteAllLines(withCode.FullName, new[] { "bez1=DFPD", "bez2=ignored", "A3=12", "no pair" });
                var withoutCode = new FileInfo(Path.Combine(business.Folder, "nocode.pxd"));
                File.WriteAllLines(withoutCode.FullName, new[] { "A3=12" });

                var read = files.LoadParameterFile(withCode);
                Assert.Equal("DFPD", read.DeviceCode);
                Assert.Equal("A3=12", string.Join(";", read.Parameters.Select(x => x.ParameterKey + "=" + x.ParameterValue)));
                // Without a bez1 line the file is expected to give null, not a model with no
                // device code.
                Assert.Null(files.LoadParameterFile(withoutCode));
            }
        }
    }
}
