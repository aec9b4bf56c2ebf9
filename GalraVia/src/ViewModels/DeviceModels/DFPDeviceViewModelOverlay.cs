/*
 * Shows the device view as an overlay where the user picks a measurement point for one fixed
 * channel. The constructor stores the channel, the callback and up to four highlight colors, and
 * makes the close command request closing. Initialize tints the measurement points currently in
 * use and gives every point a command. Picking a point passes the channel and that point to the
 * callback, then requests closing.
 */
using GalraVia.Hardware;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using System;
using Color = System.Drawing.Color;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class DFPDeviceViewModelOverlay : DFPDeviceViewModel, IOverlayModelBase
    {
        /// <summary>
        /// Fixed for the overlay's lifetime; every selection is reported against this channel.
        /// </summary>
        private readonly Channel _selectedChannel;
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;

        /// <summary>
        /// Receives the stored channel and the picked point; it runs before the close request.
        /// </summary>
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        /// <summary>
        /// Any color may be null, and then the matching point keeps its default background.
        /// </summary>
        public DFPDeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) : base(null, true)
        {
            _selectedChannel = selectedChannel;
            _measuringPointAColor = measuringPointAColor;
            _measuringPointBColor = measuringPointBColor;
            _measuringPoint3 = measuringPoint3;
            _measuringPoint3Color = measuringPoint3Color;
            _measuringPoint4 = measuringPoint4;
            _measuringPoint4Color = measuringPoint4Color;
            _measurementPointFunc = measurementPointFunc;
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        /// <summary>
        /// The display text is the translated enum value, not the raw name.
        /// </summary>
        public string SelectedChannel
        {
            get
            {
                return Translation.Engine.TranslateEnum(_selectedChannel);
            }
        }

        public override void Initialize()
        {
            // Model is used after this call, so the base setup must run first. Point Ids are
            // doubles and are compared with the enum values cast to double.
            base.Initialize();

            //Get current selected measurementpoints for highlighting
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)_measuringPoint3))
            {
                if (item != null && _measuringPoint3Color != null)
                {
                    var color = _measuringPoint3Color.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)_measuringPoint4))
            {
                if (item != null && _measuringPoint4Color != null)
                {
                    var color = _measuringPoint4Color.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }

            // Points 0 and 1 are tinted after points 3 and 4, so if point 3 is also Id 0, color A
            // replaces color 3 on that item.
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 0d))
            {
                if (item != null && _measuringPointAColor != null)
                {
                    var color = _measuringPointAColor.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 1d))
            {
                if (item != null && _measuringPointBColor != null)
                {
                    var color = _measuringPointBColor.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }

            // The foreach variable is captured fresh on each pass, so each point's command
            // converts its own Id back to the enum. For example, the point with Id 1 reports enum
            // value 1.
            foreach (var item in Model.MeasurementPoints)
                item.Command = new ParameterlessAction(() => true,
                                () => ExcecuteMeasurementPointFunc((MeasurementPointsEnum)item.Id));

            // Reflection finds each property of Model declared as DeviceButtonViewModel and sets
            // its Cursor to the arrow. Properties typed as a subclass or an interface are not
            // matched.
            foreach (var prop in Model.GetType().GetProperties())
            {
                if (prop.PropertyType == typeof(DeviceButtonViewModel))
                {
                    object propValue = prop.GetValue(Model);
                    typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(propValue, Cursors.Arrow);
                }
            }
        }

        /// <summary>
        /// The callback runs first and the overlay then requests closing, so one pick ends the
        /// overlay.
        /// </summary>
        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            _measurementPointFunc(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        /// <summary>
        /// Left empty so that view-switch requests do nothing inside the overlay.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType) { }

        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        #region IOverlayMOdelMethods
        /// <summary>
        /// Exposes the inherited CloseRequested event through the interface, so the overlay host
        /// can subscribe without knowing this class.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add { CloseRequested += value; }
            remove { CloseRequested -= value; }
        }
        #endregion
    }
}
