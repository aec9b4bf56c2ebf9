/*
 * Shows the PZD00 device view as an overlay where clicking a measurement point passes a fixed
 * channel and that point to a caller-supplied callback, then asks to close. The constructor stores
 * the channel, four optional colours and the callback, and registers the close command. Initialize
 * runs the base setup first, then tints matching points, replaces every point's command and gives
 * every button property an arrow cursor. Both a point click and the close command end in
 * OnCloseRequested.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Media;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Components;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using Color = System.Drawing.Color;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PZD00DeviceViewModelOverlay : PZD00DeviceViewModel, IOverlayModelBase
    {
        private readonly Channel _selectedChannel;
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;

        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;

        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;

        /// <summary>
        /// Called with the stored channel and the clicked point's enum value, just before the close
        /// request.
        /// </summary>
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        public PZD00DeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc,
            Channel selectedChannel,
            Color? measuringPointAColor,
            Color? measuringPointBColor,
            MeasurementPointsEnum measuringPoint3,
            Color? measuringPoint3Color,
            MeasurementPointsEnum measuringPoint4,
            Color? measuringPoint4Color)
            : base(null, true)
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

        public string SelectedChannel =>
            Translation.Engine.TranslateEnum(_selectedChannel);

        public override void Initialize()
        {
            base.Initialize();

            // Points are matched by comparing their numeric Id with the enum value cast to double.
            // If the enum's underlying value is 5, points with Id 5 are tinted; a null colour
            // leaves their background unchanged.
            foreach (var measure in Model.MeasurementPoints.Where(
                        x => x.Id == (double)_measuringPoint3))
            {
                if (measure != null && _measuringPoint3Color.HasValue)
                {
                    var pointColor = _measuringPoint3Color.Value;
                    // Copies the alpha, red, green and blue channels of the System.Drawing colour
                    // into a WPF brush.
                    measure.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pointColor.A, pointColor.R, pointColor.G, pointColor.B));
                }
            }

            foreach (var measure in Model.MeasurementPoints.Where(
                x => x.Id == (double)_measuringPoint4))
            {
                if (measure != null && _measuringPoint4Color.HasValue)
                {
                    var pointColor = _measuringPoint4Color.Value;
                    measure.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pointColor.A, pointColor.R, pointColor.G, pointColor.B));
                }
            }

            // Ids 0 and 1 are fixed for points A and B. These loops run after those for points 3
            // and 4, so when point 3 or 4 is also 0 or 1 and both colours are set, the A or B
            // colour wins.
            foreach (var measure in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (measure != null && _measuringPointAColor.HasValue)
                {
                    var pointColor = _measuringPointAColor.Value;
                    measure.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pointColor.A, pointColor.R, pointColor.G, pointColor.B));
                }
            }

            foreach (var measure in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (measure != null && _measuringPointBColor.HasValue)
                {
                    var pointColor = _measuringPointBColor.Value;
                    measure.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(pointColor.A, pointColor.R, pointColor.G, pointColor.B));
                }
            }

            foreach (var item in Model.MeasurementPoints)
            {
                // Each command can always run. Each foreach iteration gets its own item, so every
                // point reports its own Id, cast back to the enum.
                item.Command = new LanriRen.QUALARO.Wpf.Commands.ParameterlessAction(() => true, () =>
                {
                    ExcecuteMeasurementPointFunc((MeasurementPointsEnum)item.Id);
                });
            }

            // Reflection takes the public properties of the model's runtime type and keeps only
            // those whose declared type is exactly DeviceButtonViewModel.
            foreach (var item in Model.GetType().GetProperties())
            {
                if (item.PropertyType == typeof(DeviceButtonViewModel))
                {
                    var button = item.GetValue(Model);
                    // Cursor is set by name through reflection on the button instance read from
                    // the model.
                    typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(button, Cursors.Arrow);
                }
            }
        }

        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            // The callback runs before the close request, so the caller receives the selection
            // while the overlay is still open.
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);

            OnCloseRequested();
        }

        /// <summary>
        /// Left empty, so view-change requests have no effect in the overlay.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {
        }

        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        #region IOverlayModelBase

        /// <summary>
        /// The explicit implementation passes subscribers straight through to CloseRequested, which
        /// OnCloseRequested raises.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add => CloseRequested += value;
            remove => CloseRequested -= value;
        }

        #endregion IOverlayModelBase
    }
}
