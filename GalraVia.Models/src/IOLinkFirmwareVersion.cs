/*
 * Describes one firmware release: its hardware key, version number, optional date and file name.
 */
using System;

namespace GalraVia.Models
{
    public class IOLinkFirmwareVersion
    {
        public string HW_ID_Key { get; set; }

        public Version VersionNo { get; set; }

        public DateTime? Date { get; set; }

        public string FirmwareFileName { get; set; }
    }
}
