/*
 * Base model for device screens. It keeps title strings, two display flags, the measurement point
 * data and the input and output text block collections that DW00DeviceModel and
 * IOLinkD1FPDeviceModel extend with their own slots. The title and flag setters store the value
 * and then call OnPropertyChanged. The collection and measurement point properties are plain
 * auto-properties, so replacing them notifies nothing.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DeviceModels
{
    public class DeviceModel : WpfModel
    {
        #region Members
        private string _title;
        private string _titleLeft;
        private string _titleRight;
        /// <summary>
        /// Measurement points are shown by default, while _legacyFirmware starts false.
        /// </summary>
        private bool _showMeasurementPoints = true;
        private bool _legacyFirmware;
        #endregion

        #region Constructor

        public DeviceModel()
        {
            // Only Inputs and Outputs are created here; MeasurementPoints, MeasurementPointList,
            // ActualValue and SetPoint stay null until assigned.
            Inputs = new ObservableCollection<QuadrantTextBlockViewModel>();
            Outputs = new ObservableCollection<QuadrantTextBlockViewModel>();
        }

        #endregion

        #region Properties

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        public string TitleLeft
        {
            get { return _titleLeft; }
            // Same store-then-notify order as Title, written in a compact layout.
            set { _titleLeft = value;
                OnPropertyChanged(() => TitleLeft);
            }
        }

        public string TitleRight
        {
            get { return _titleRight; }
            set
            {
                _titleRight = value;
                OnPropertyChanged(() => TitleRight);
            }
        }

        public bool ShowMeasurementPoints
        {
            get { return _showMeasurementPoints; }
            set
            {
                _showMeasurementPoints = value;
                OnPropertyChanged(() => ShowMeasurementPoints);
            }
        }

        public bool LegacyFirmware
        {
            get { return _legacyFirmware; }
            set
            {
                _legacyFirmware = value;
                OnPropertyChanged(() => LegacyFirmware);
            }
        }

        public bool IsInputOuputVisible
        {
            get
            {
                // Recomputed on each read and true only when both collections exist and are
                // non-empty. A null collection gives a null count, and null > 0 is false. Example:
                // 3 inputs and 0 outputs gives false. Nothing in this class calls
                // OnPropertyChanged for it.
                return Inputs?.Count > 0 && Outputs?.Count > 0;
            }
        }

        public ObservableCollection<MeasurementPointViewModel> MeasurementPoints { get; set; }

        public IList<string> MeasurementPointList { get; set; }

        public MeasurementPointViewModel ActualValue { get; set; }

        public MeasurementPointViewModel SetPoint { get; set; }

        /// <summary>
        /// Assigning a new collection sends no notification; only item changes inside an
        /// ObservableCollection raise its own CollectionChanged event.
        /// </summary>
        public ObservableCollection<QuadrantTextBlockViewModel> Inputs { get; set; }

        public ObservableCollection<QuadrantTextBlockViewModel> Outputs { get; set; }

        #endregion
    }
}
