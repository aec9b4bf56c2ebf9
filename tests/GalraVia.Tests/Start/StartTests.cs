/*
 * Boots the program's kernel on a SQLite copy of the catalogue in the test folder. A private
 * configuration redirects the database, the app data folders and the settings file names there.
 * The test registers it, saves German as the culture through SettingsService and then calls Start.
 * It checks a translated catalogue text, that StateMachine returns the same instance twice and
 * that every facade and service the screens use resolves. It also checks which communication
 * facade was chosen. The finally block puts back the static translation engine, the communication
 * facade and the AutoMapper configuration for the tests that follow.
 */
using System;
using System.IO;
using GalraVia.Business;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Settings;
using GalraVia.Tests.Data;
using GalraVia.Wpf;
using LanriRen.QUALARO.Shared.Settings;
using LanriRen.QUALARO.Shared.Translation;
using Ninject;
using Xunit;

namespace GalraVia.Tests.Start
{
    /// <summary>
    /// The program's start without its window (GalraVia.Wpf.Boot, as the App runs it), on settings
    /// in a temporary folder with the shipped catalogue as the database. It sets the process-wide
    /// translation engine and communication facade, so it runs with the other tests of those.
    /// </summary>
    [Collection("Facades")]
    public class StartTests : DataTestBase
    {
        private class TemporaryConfiguration : GalraVia.Shared.Settings.ISettingConfiguration
        {
            private readonly string _folder;

            public TemporaryConfiguration(string folder)
            {
                _folder = folder;
            }

            /// <summary>
            /// The largest int, so no other configuration can rank above this one by priority.
            /// </summary>
            public int Priority => int.MaxValue;

            public bool IsAvailable() => true;

            public bool IsDefault() => false;

            public void Configure(BaseSettingConfigurations setting)
            {
                // The cast assumes the kernel passes SettingConfigurations. Any other
                // BaseSettingConfigurations subtype throws InvalidCastException here.
                var s = (SettingConfigurations)setting;
                s.Sqlite = true;
                s.Seeder = SeederEnum.Base;
                // The database file name matches the one passed to LoadCatalogue, so the boot
                // opens the copied catalogue.
                s.ConnectionString = "Data Source=" + _folder + "GalraVia.db";
                s.AppDataPath = _folder;
                s.CommonAppPath = _folder;
                s.AppSettingsFileName = "settings.xml";
                s.AppRecentParameterFileName = "RecentParameterFiles.xml";
            }
        }

        [Fact]
        public void StartBootsTheCatalogueInTheSavedLanguageAndResolvesWhatTheScreensInject()
        {
            // The statics are kept before anything replaces them, because Start sets process-wide
            // values that the finally block has to restore.
            var engine = Translation.Engine;
            var facade = CommunicationFacadeSwitcher.CommunicationFacade;
            try
            {
                LoadCatalogue("GalraVia.db");
                // A fresh process: the module initialises AutoMapper's static configuration, and
                // the first switcher picks the communication facade.
                AutoMapper.Mapper.Reset();
                CommunicationFacadeSwitcher.CommunicationFacade = null;
                // Boot is disposed when the using ends, before the finally block restores the
                // statics.
                using (var boot = new Boot())
                {
                    // The configuration is added first, so the settings loaded and saved next live
                    // in the test folder.
                    boot.Kernel.Get<LanriRen.QUALARO.Shared.Settings.ISettings>().AddSettings(new TemporaryConfiguration(Folder));
                    var settingsService = boot.Kernel.Get<SettingsService>();
                    var settings = settingsService.Load();
                    // Saving de-DE before Start makes the boot read the culture from disk, which
                    // the German assertion then proves.
                    settings.CultureInfo = "de-DE";
                    settingsService.Save(settings);

                    boot.Start();

                    // A program-wide text of the catalogue, in the saved language.
                    Assert.Equal("Parameterliste", Translation.Engine.TranslateString("ParameterListTabTitle"));
                    Assert.Same(boot.Kernel.Get<StateMachine>(), boot.Kernel.Get<StateMachine>());
                    foreach (var service in new[]
                    {
                        typeof(IMainWindowFacade), typeof(IDevicePageFacade), typeof(IDeviceIdFacade), typeof(IParameterFacade),
                        typeof(INewParameterFileFacade), typeof(IOscilloscopeSettingsFacade), typeof(IDeviceModelFacade),
                        typeof(ITerminalmodeFacade), typeof(IChooseConnectedDevicesFacade), typeof(IUpdatesFacade), typeof(UpdatesFacade),
                        typeof(ISettingsFacade), typeof(IFirmwareSelectFacade), typeof(IProcessValueFacade), typeof(IErrorReactionFacade),
                        typeof(CommunicationFacadeSwitcher), typeof(ServiceContextWPF), typeof(IApplicationServiceContext), typeof(SettingsService)
                    })
                    {
                        // Ninject's Get throws when a type cannot be activated, so each pass also
                        // proves that the type's whole chain of dependencies resolves.
                        Assert.NotNull(boot.Kernel.Get(service));
                    }
                    // The null facade set before the boot has been replaced by an
                    // IOLinkCommunicationFacade.
                    Assert.IsType<IOLinkCommunicationFacade>(CommunicationFacadeSwitcher.CommunicationFacade);
                }
            }
            finally
            {
                Translation.Engine = engine;
                CommunicationFacadeSwitcher.CommunicationFacade = facade;
                // The reset comes after the restores so the next test starts with an empty mapper
                // configuration, as this one did.
                AutoMapper.Mapper.Reset();
            }
        }
    }
}
