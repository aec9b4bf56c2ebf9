/*
 * Fills, refreshes and applies updates on an updates model, lists IOLink firmware versions, and
 * downloads a chosen firmware file as raw bytes.
 */
using GalraVia.Models;
using GalraVia.Models.Wpf.Updates;
using System.Collections.Generic;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IUpdatesFacade
    {
        void FillModel(UpdatesModel model);

        void RefreshModel(UpdatesModel model);

        void Update(UpdatesModel model);

        List<IOLinkFirmwareVersion> GetIOLinkVersions();

        byte[] DownloadFirmwareFile(IOLinkFirmwareVersion selectedFirmware);
    }
}
