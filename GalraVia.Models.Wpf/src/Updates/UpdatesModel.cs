/*
 * Tracks the state of an update lookup: the running version, the list of known versions, the
 * latest version, and flags for searching and for unavailability. Whether the running version is
 * current is computed on each read from Versions, not from LatestVersion.
 */
using GalraVia.Shared.Settings;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Updates
{
    public class UpdatesModel : WpfModel
    {
        #region Private Variables

        private Version _currentVersion;
        private ObservableCollection<VersionInfo> _version;
        private Version _latestVersion;
        private bool _isNotAvailable;
        private bool _isSearching;

        #endregion Private Variables

        #region Constructor / Destructor

        /// <summary>
        /// Versions starts as an empty collection, so CurrentVersionIsLatestVersion reads true
        /// until entries are added.
        /// </summary>
        public UpdatesModel() : base() { _version = new ObservableCollection<VersionInfo>(); }

        #endregion Constructor / Destructor

        #region Public Interface

        public Version CurrentVersion
        {
            get { return _currentVersion; }
            set { _currentVersion = value; OnPropertyChanged(() => CurrentVersion); }
        }

        public ObservableCollection<VersionInfo> Versions
        {
            get { return _version; }
            set { _version = value; OnPropertyChanged(() => Versions); }
        }

        public Version LatestVersion
        {
            get { return _latestVersion; }
            set { _latestVersion = value; OnPropertyChanged(() => LatestVersion); OnPropertyChanged(() => UpdateIsAvailable); }
        }

        public bool CurrentVersionIsLatestVersion
        {
            get
            {
                // Compares against the highest Version in the list. With current 1.2 and entries
                // 1.1 and 1.3, the top is 1.3 and 1.2 >= 1.3 is false, so an update shows as
                // available. An empty list counts as latest.
                if(Versions.Count > 0)
                    return _currentVersion >= Versions.OrderByDescending(x => x.Version).FirstOrDefault()?.Version;
                return true;
            }
        }

        /// <summary>
        /// Always the inverse of CurrentVersionIsLatestVersion. Its change is announced with
        /// LatestVersion, which the lookup sets after it has filled Versions.
        /// </summary>
        public bool UpdateIsAvailable
        {
            get { return !CurrentVersionIsLatestVersion; }
        }

        public bool IsNotAvailable
        {
            get { return _isNotAvailable; }
            set { _isNotAvailable = value; OnPropertyChanged(() => IsNotAvailable); }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            // IsSearching and IsNotAvailable are independent flags, and nothing here clears one
            // when the other is set.
            set { _isSearching = value; OnPropertyChanged(() => IsSearching); }
        }

        #endregion Public Interface
    }
}
