/*
 * Defines the shape of the user settings file, stored under the XML root SettingsSaveModel and
 * read and written with XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GalraVia.Entities.FileSystem;

namespace GalraVia.Shared.Settings
{
    [XmlRoot("SettingsSaveModel")]
    public class UserSettingsModel
    {
        public UserSettingsModel()
        {
            // The list starts empty, so a file without device interfaces deserializes to an empty
            // list rather than null.
            DeviceInterfaces = new List<SettingDeviceInterfaceSaveDataModel>();
        }

        public List<SettingDeviceInterfaceSaveDataModel> DeviceInterfaces { get; set; }
        public string SavePath { get; set; }
        public string LinearizationSavePath { get; set; }
        public string CustomDatabaseFilePath { get; set; }
        public string LastOpenedVersion { get; set; }

        public bool SearchForDevicesAtStart { get; set; }

        /// <summary>
        /// Setting null restores the en-GB default, and serialization writes en-GB even when
        /// nothing was set.
        /// </summary>
        private string _cultureInfo;
        public string CultureInfo {

            get //Default is en-GB to be sure, that there is never an empty Culture
            {
                return _cultureInfo ?? "en-GB";
            }
            set
            {
                _cultureInfo = value;
            }
        }

        public Object AutomaticUpdateSearch { get; set; }

        public Boolean IsLicenseAgreementAccept { get; set; }
    }
}
