/*
 * Reads the user's XML settings file to decide which database file to open. A custom database path
 * is returned only when the file records the same version as the running software. On a version
 * change the file is rewritten with the path cleared and the current version stamped, and null is
 * returned so the default database is used. Errors while reading or parsing are swallowed.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace GalraVia.Shared.Settings
{
    public class UserSettings
    {
        /// <summary>
        /// Path and name are joined by plain concatenation, so the path needs a trailing separator:
        /// "C:\Data\" plus "settings.xml".
        /// </summary>
        private readonly string _settingsFileName;
        private readonly string _settingsFilePath;

        public UserSettings(string settingsFileName, string settingsFilePath)
        {
            this._settingsFileName = settingsFileName;
            this._settingsFilePath = settingsFilePath;

            return;
        }

        /// <summary>
        /// Gets the overridden DB file path.
        /// </summary>
        public string GetOverrideDBFilePath()
        {
            string dbOverridePath = null;
            bool updatedVersion = false;

            try
            {
                // If either part is null, or the file is missing or unreadable, the result is null
                // and nothing is written.
                if (_settingsFileName != null && _settingsFilePath != null)
                {
                    FileInfo fi = new FileInfo(_settingsFilePath + _settingsFileName);

                    if (fi.Exists)
                    {
                        var ser = new XmlSerializer(typeof(UserSettingsModel));
                        using (TextReader stringReader = new StreamReader(fi.FullName))
                        {
                            UserSettingsModel settingsModel = (UserSettingsModel)ser.Deserialize(stringReader);
                            stringReader.Close();
                            // This is an exact string comparison; a model with no
                            // LastOpenedVersion also counts as a version change.
                            if (settingsModel?.LastOpenedVersion != DefaultSetting.GetVersion().ToString())
                            { //Take default Database if Version has changed
                                updatedVersion = true;
                            }
                            else
                            {
                                dbOverridePath = settingsModel?.CustomDatabaseFilePath;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The reset runs after the reader is disposed, so the file is no longer open when it
            // is rewritten.
            if (updatedVersion)
            {
                ResetDatabaseFilePath(); //Clear custom database file path because we have switched to new software version.
            };


            return dbOverridePath;
        }

        public void ResetDatabaseFilePath()
        {
            try
            {
                if (_settingsFileName != null && _settingsFilePath != null)
                {
                    FileInfo fi = new FileInfo(_settingsFilePath + _settingsFileName);

                    if (fi.Exists)
                    {
                        var ser = new XmlSerializer(typeof (UserSettingsModel));
                        UserSettingsModel settingsModel;
                        using (TextReader stringReader = new StreamReader(fi.FullName))
                        {
                            settingsModel = (UserSettingsModel) ser.Deserialize(stringReader);
                            stringReader.Close();
                        }
                        // The other serialized fields are written back as they were read; only the
                        // path and the version change.
                        settingsModel.CustomDatabaseFilePath = null;
                        settingsModel.LastOpenedVersion = DefaultSetting.GetVersion().ToString();

                        // StreamWriter truncates the existing file, and the file can be opened
                        // because the reader above is already closed.
                        using (TextWriter stringWriter = new StreamWriter(fi.FullName))
                        {
                            ser.Serialize(stringWriter, settingsModel);
                            stringWriter.Close();
                        }


                    }
                }
            }
            catch (Exception)
            {
            }

        }

    }
}
