using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels {
    /// <summary>
    /// This ViewModel is used to display the Device class in the UI.
    /// </summary>
    public class DeviceViewModel : Model {
        #region Private Properties

        /// <summary>
        /// All titles start null until they are set.
        /// </summary>
        private string _title;
        private string _titleLeft;
        private string _titleRight;
        /// <summary>
        /// Measurement points are shown by default. Set this to false to hide them.
        /// </summary>
        private bool _showMeasurementPoints = true;

        #endregion

        #region Public Attributes

        /// <summary>
        /// Title is the large text shown centered at the top of the layout. 
        /// The view-model otherwise becomes identical to the one located within the
        /// View having the same name as this one.
        /// </summary>
        public string Title {
            get { return _title; }
            set { SetField(ref _title, value); }
        }

        /// <summary>
        /// TitleLeft is the large text shown at the top-left corner within the View the
        /// view-model belongs to.
        /// </summary>
        public string TitleLeft {
            get { return _titleLeft; }
            set { SetField(ref _titleLeft, value); }
        }

        /// <summary>
        /// TitleRight is the large text shown at the top-right corner within the View the
        /// view-model belongs to.
        /// </summary>
        public string TitleRight {
            get { return _titleRight; }
            set { SetField(ref _titleRight, value); }
        }

        /// <summary>
        /// Whether or ot MeasurementPoints should be visible on the
        /// control or not. 
        /// </summary>
        public bool ShowMeasurementPoints {
            get { return _showMeasurementPoints; }
            set { SetField(ref _showMeasurementPoints, value); }
        }
        #endregion
    }
}
