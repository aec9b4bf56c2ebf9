/*
 * Shows a DFPD device diagram as an overlay for picking a measurement point on one channel. The
 * constructor stores the channel, the callback and up to four highlight colors. Initialize runs
 * after the base has built the model: it tints the matching points, wires every point to the
 * callback and gives the diagram buttons an arrow cursor. Picking a point reports the channel and
 * point to the callback, then raises the close request. The overlay host receives that request
 * through the IOverlayModelBase event.
 */
namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    using System;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows;
    using LanriRen.QUALARO.Components.Enums;
    using LanriRen.QUALARO.Shared.Translation;
    using LanriRen.QUALARO.Wpf.Commands;
    using GalraVia.Shared.Enums;
    using GalraVia.Wpf.Internal;
    using LanriRen.QUALARO.Components.ViewModels;
    using Color = System.Drawing.Color;

    /// <summary>
    /// Reuses the base device diagram as a one-shot picker: group buttons do nothing, and each
    /// point click ends the overlay.
    /// </summary>
    public class DFPDDeviceViewModelOverlay : DFPDDeviceViewModel, IOverlayModelBase
    {
        private readonly Channel _selectedChannel;
        /// <summary>
        /// Receives the selected channel and the picked point, called once per click just before
        /// the close request.
        /// </summary>
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;
        /// <summary>
        /// A null color leaves that point's background as the base diagram set it.
        /// </summary>
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        /// <summary>
        /// Points 3 and 4 are matched against each point's Id by the integer value of the enum.
        /// </summary>
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;

        public DFPDDeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color)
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
            // The close command only raises the close request, without calling the measurement
            // point callback.
            this.CommandHandler.Register(this.CloseCommand, this.CloseExcecuted);
        }

        public string SelectedChannel
        {
            get
            {
                // Gives the translated enum name of the channel, for display in the overlay.
                return Translation.Engine.TranslateEnum(_selectedChannel);
            }
        }

        /// <inheritdoc/>
        public override void Initialize()
        {
            base.Initialize();
            // The four tint passes run in the order point 3, point 4, Id 0, Id 1, so where ids
            // coincide the later color wins; e.g. if _measuringPoint3 has value 0 and
            // _measuringPointAColor is set, the point with Id 0 ends up in the A color.
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)this._measuringPoint3))
            {
                if (item != null && _measuringPoint3Color.HasValue)
                {
                    var color = _measuringPoint3Color.Value;
                    // The System.Drawing color is copied channel by channel, alpha included, into
                    // a WPF brush.
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)this._measuringPoint4))
            {
                if (item != null && _measuringPoint4Color.HasValue)
                {
                    var color = _measuringPoint4Color.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (item != null && _measuringPointAColor.HasValue)
                {
                    var color = _measuringPointAColor.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (item != null && _measuringPointBColor.HasValue)
                {
                    var color = _measuringPointBColor.Value;
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
                }
            }
            foreach (var item in this.Model.MeasurementPoints)
            {
                // Every point, tinted or not, gets a command that can always execute; the foreach
                // variable is fresh in each iteration, so each lambda sends its own point's Id.
                item.Command = new ParameterlessAction(() => true,
                    () => this.ExcecuteMeasurementPointFunc((MeasurementPointsEnum)(int)item.Id));
            }
            // Reflection finds every DeviceButtonViewModel property on the model and sets an arrow
            // cursor on each button the diagram built. This works because the group buttons do
            // nothing in the overlay. It expects the button type to have a settable Cursor property.
            var modelProperties = this.Model.GetType().GetProperties();
            foreach (var prop in modelProperties)
            {
                if (prop.PropertyType == typeof(DeviceButtonViewModel))
                {
                    var label = prop.GetValue(this.Model);
                    if (label != null)
                    {
                        typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(label, System.Windows.Input.Cursors.Arrow);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the stored channel and the picked point to the callback, then requests close; if
        /// the callback throws, no close is requested.
        /// </summary>
        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);
            this.OnCloseRequested();
        }

        /// <inheritdoc/>
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {
        }

        private void CloseExcecuted()
        {
            this.OnCloseRequested();
        }

        /// <summary>
        /// Hands subscribers straight to the base class's CloseRequested, so the host hears both
        /// point picks and the close command.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add { base.CloseRequested += value; }
            remove { base.CloseRequested -= value; }
        }
    }
}
