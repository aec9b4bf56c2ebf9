/*
 * Turns the device view from its base class into a selection overlay: it colors given measurement
 * points and makes every point a clickable choice. The constructor keeps the channel, the four
 * optional colors and the callback, and hooks up the close command. Initialize has to run next to
 * apply the colors, assign the commands and set arrow cursors on Model's buttons. A pick calls the
 * callback with the channel and the point, then raises CloseRequested, which the explicit
 * interface event exposes.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using Color = System.Drawing.Color;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class IOLinkDFPDeviceViewModelOverlay : IOLinkDFPDeviceViewModel, Internal.IOverlayModelBase
    {
        #region Private fields

        private readonly Channel _selectedChannel;
        /// <summary>
        /// A null color means points with Id 0 (A) or Id 1 (B) keep their existing background.
        /// </summary>
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        /// <summary>
        /// Point whose Id, compared as an integer, receives _measuringPoint3Color.
        /// </summary>
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;
        /// <summary>
        /// Receives _selectedChannel plus the chosen point when a point's command executes.
        /// </summary>
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        #endregion Private fields

        #region Public properties

        /// <summary>
        /// The channel's translated name, recomputed on each get.
        /// </summary>
        public string SelectedChannel
        {
            get
            {
                return Translation.Engine.TranslateEnum(_selectedChannel);
            }
        }

        #endregion Public properties

        #region Public/proected methods

        public override void Initialize()
        {
            // Runs before the loops so they color and bind the points present in Model after base
            // setup.
            base.Initialize();

            // Later loops overwrite earlier ones. If _measuringPoint4 and _measuringPoint3 name
            // the same point and both colors are set, the point-4 color remains.
            foreach (var x in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint3))
            {
                if (x != null && _measuringPoint3Color != null)
                {
                    var c = (Color)_measuringPoint3Color;
                    // Converts the System.Drawing color to a WPF brush channel by channel. For
                    // example, A=128, R=255, G=0, B=0 gives a half-transparent red brush.
                    x.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }
            }

            foreach (var x in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint4))
            {
                if (x != null && _measuringPoint4Color != null)
                {
                    var c = (Color)_measuringPoint4Color;
                    x.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }
            }

            foreach (var x in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (x != null && _measuringPointAColor != null)
                {
                    var c = (Color)_measuringPointAColor;
                    x.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }
            }

            foreach (var x in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (x != null && _measuringPointBColor != null)
                {
                    var c = (Color)_measuringPointBColor;
                    x.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B));
                }
            }

            // Commands are always enabled. Because each lambda captures its own item, a click
            // passes that point's Id as a MeasurementPointsEnum.
            foreach (var item in Model.MeasurementPoints)
            {
                item.Command = new ParameterlessAction(() => true,
                    () => ExcecuteMeasurementPointFunc((MeasurementPointsEnum)item.Id));
            }

            // Checks every public property of Model's runtime type. Only properties declared
            // exactly as DeviceButtonViewModel are matched, and their Cursor is set to an arrow.
            var propertyInfos = Model.GetType().GetProperties();
            foreach (var item in propertyInfos)
            {
                if (item.PropertyType == typeof(LanriRen.QUALARO.Components.ViewModels.DeviceButtonViewModel))
                {
                    var button = item.GetValue(Model);
                    typeof(LanriRen.QUALARO.Components.ViewModels.DeviceButtonViewModel).GetProperty("Cursor").SetValue(button, System.Windows.Input.Cursors.Arrow);
                }
            }
        }

        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            // The selection is delivered before the close request is raised.
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);
            this.OnCloseRequested();
        }

        /// <summary>
        /// Overridden with no body so the overlay ignores view changes.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {
        }

        #endregion Public/proected methods

        #region IOverlayModelBase implementation

        /// <summary>
        /// Routes interface subscriptions to the base event raised by OnCloseRequested.
        /// </summary>
        event EventHandler Internal.IOverlayModelBase.CloseRequested
        {
            add { base.CloseRequested += value; }
            remove { base.CloseRequested -= value; }
        }

        #endregion IOverlayModelBase implementation

        #region Private methods

        /// <summary>
        /// Stores its arguments and registers the close command. Nothing is applied to Model until
        /// Initialize runs.
        /// </summary>
        public IOLinkDFPDeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) : base(null, true)
        {
            _selectedChannel = selectedChannel;
            _measuringPointAColor = measuringPointAColor;
            _measuringPointBColor = measuringPointBColor;
            _measuringPoint3 = measuringPoint3;
            _measuringPoint3Color = measuringPoint3Color;
            _measuringPoint4 = measuringPoint4;
            _measuringPoint4Color = measuringPoint4Color;
            _measurementPointFunc = measurementPointFunc;

            // CloseCommand closes the overlay without calling _measurementPointFunc.
            this.CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        private void CloseExcecuted()
        {
            this.OnCloseRequested();
        }

        #endregion Private methods
    }
}
