/*
 * User settings kept between runs: device interfaces, file paths, last opened version, startup
 * search, culture and license acceptance.
 */
using System.Collections.Generic;

namespace GalraVia.Entities.FileSystem
{
    public class SettingsSaveModel
    {
        private string _cultureInfo;

        public SettingsSaveModel()
        {
            DeviceInterfaces = new List<SettingDeviceInterfaceSaveDataModel>();
        }

        public List<SettingDeviceInterfaceSaveDataModel> DeviceInterfaces { get; set; }
        public string SavePath { get; set; }
        public string LinearizationSavePath { get; set; }
        public string CustomDatabaseFilePath { get; set; }
        public string LastOpenedVersion { get; set; }
        public bool SearchForDevicesAtStart { get; set; }
        public string CultureInfo
        {
            // Falls back to "en-GB" while the backing field is null, so readers never get a null
            // culture name.
            get { return _cultureInfo ?? "en-GB"; }
            set { _cultureInfo = value; }
        }
        public bool IsLicenseAgreementAccept { get; set; }
    }
}
