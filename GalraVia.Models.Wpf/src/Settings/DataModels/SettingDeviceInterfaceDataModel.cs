/*
 * Holds the activated flag, name and position of one device interface entry in the settings. Each
 * setter stores the value and then announces the change through OnPropertyChanged, so bound views
 * refresh.
 */
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Settings.DataModels
{
    public class SettingDeviceInterfaceDataModel : WpfModel
    {
        private bool _activated;
        private string _name;
        /// <summary>
        /// Position is stored as given, with no range or uniqueness check.
        /// </summary>
        private int _position;

        public bool Activated
        {
            get { return _activated; }
            set { _activated = value; OnPropertyChanged(()=>Activated); }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; OnPropertyChanged(() => Name); }
        }
        public int Position
        {
            get { return _position; }
            set { _position = value; OnPropertyChanged(() => Position); }
        }

    }
}
