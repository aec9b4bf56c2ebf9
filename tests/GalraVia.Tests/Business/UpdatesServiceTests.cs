using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalraVia.Business.Updates;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.Updates;
using UpdateService;
using Xunit;

namespace GalraVia.Tests.Business
{
    /// <summary>
    /// UpdatesService against the update web service stand-in, started and stopped by each test.
    /// </summary>
    public class UpdatesServiceTests
    {
        [Fact]
        public void ReportsTheOfferedVersionsOrNoneAndDownloadsAFirmwareFile()
        {
            using (var server = new UpdateServer())
            {
                server.Start();
                using (var business = new BusinessKernel(server.BaseUrl))
                {
                    var updates = business.Get<UpdatesService>();

                    var versions = updates.GetLatestVersion();
                    Assert.Contains(versions, x => x.Version == new Version(2, 1, 0, 0) && x.PatchNotes.Length > 0);

                    var firmware = updates.GetIOLinkVersions().Single(x => x.HW_ID_Key == "17767" && x.VersionNo == new Version(1, 3, 1, 0));
                    Assert.Equal(new DateTime(2026, 6, 2), firmware.Date);
                    Assert.Equal(File.ReadAllBytes(Path.Combine(UpdateServer.DefaultDataDirectory, "firmware", firmware.FirmwareFileName)),
                        updates.DownloadFirmwareFile(firmware));
                }
            }

            // A service that offers no version answers an empty list (not the unreachable service's null).
            string data = Path.Combine(Path.GetTempPath(), "GalraVia.UpdateData." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "program-versions.json"), "[]");
            try
            {
                using (var server = new UpdateServer(data))
                {
                    server.Start();
                    using (var business = new BusinessKernel(server.BaseUrl))
                    {
                        Assert.Empty(business.Get<UpdatesService>().GetLatestVersion());
                    }
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void TheUpdatesScreenIsToldOfTheNewVersionOnceTheLookupHasEnded()
        {
            using (var server = new UpdateServer())
            {
                server.Start();
                // The desktop module is passed in place of BusinessModule, and IUpdatesFacade is
                // resolved from that kernel.
                using (var business = new BusinessKernel(server.BaseUrl, new GalraVia.Business.Wpf.BusinessModule()))
                {
                    var facade = business.Get<IUpdatesFacade>();
                    var model = new UpdatesModel();
                    facade.FillModel(model);
                    var changed = new List<string>();
                    // The handler is attached after FillModel, so only notifications raised during
                    // RefreshModel are recorded.
                    model.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

                    facade.RefreshModel(model);

                    // The assertions follow RefreshModel directly, so the lookup is expected to
                    // have ended and raised UpdateIsAvailable before RefreshModel returns.
                    Assert.False(model.IsSearching);
                    Assert.True(model.UpdateIsAvailable);
                    Assert.Contains(nameof(UpdatesModel.UpdateIsAvailable), changed);
                }
            }
        }

        [Fact]
        public void AnUnreachableServiceGivesNoVersionsAndAnEmptyFirmwareList()
        {
            string baseUrl;
            using (var server = new UpdateServer())
            {
                server.Start();
                baseUrl = server.BaseUrl;
            }

            using (var business = new BusinessKernel(baseUrl))
            {
                var updates = business.Get<UpdatesService>();
                // Here GetLatestVersion is expected to give null, unlike the empty list from a
                // reachable service that offers nothing. GetIOLinkVersions gives an empty list
                // rather than null.
                Assert.Null(updates.GetLatestVersion());
                Assert.Empty(updates.GetIOLinkVersions());
            }
        }
    }
}
