/*
 * Turns the PWDXX block diagram into an overlay for choosing a measurement point on one channel.
 * The constructor stores the channel, the callback and up to four colours, and it wires up the
 * close command. Initialize lets the base class build the model first, then tints the measurement
 * points, gives each point a command and sets an arrow cursor on the device buttons. Choosing a
 * point passes the channel and the point to the callback and then raises the close request. The
 * view-change hook is left empty.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using System;
using System.Reflection;
using System.Linq;
using System.Windows.Input;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using System.Drawing;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PWDXXDeviceViewModelOverlay : PWDXXDeviceViewModel, IOverlayModelBase
    {
        #region member variables

        private readonly Channel _selectedChannel;
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        #endregion member variables

        #region construction

        /// <summary>
        /// Colours may be null; a point whose colour is null keeps the background it already has.
        /// </summary>
        public PWDXXDeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor,
           Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) : base(null, true)
        {
            _selectedChannel = selectedChannel;
            _measuringPointAColor = measuringPointAColor;
            _measuringPointBColor = measuringPointBColor;

            _measuringPoint3 = measuringPoint3;
            _measuringPoint3Color = measuringPoint3Color;

            _measuringPoint4 = measuringPoint4;
            _measuringPoint4Color = measuringPoint4Color;

            _measurementPointFunc = measurementPointFunc;

            // Running CloseCommand raises the same close request that choosing a point raises.
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        #endregion construction

        #region properties

        /// <inheritdoc />
        public string SelectedChannel { get { return Translation.Engine.TranslateEnum(_selectedChannel); } }

        #endregion properties

        #region inherited public methods

        /// <inheritdoc />
        public override void Initialize()
        {
            // Must come first, because it creates the new Model that the loops below read and
            // restyle.
            base.Initialize();

            // Points 3 and 4 are coloured first and ids 0 and 1 last, so the later colour wins on
            // an overlap: if _measuringPoint3 casts to 0 and _measuringPointAColor is set, that
            // point ends up with colour A.
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint3))
            {
                if (item != null && _measuringPoint3Color != null)
                {
                    var argb = _measuringPoint3Color.Value;
                    // The System.Drawing colour is copied into a WPF brush channel by channel, in
                    // the order alpha, red, green, blue.
                    item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(argb.A, argb.R, argb.G, argb.B));
                }
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint4))
            {
                if (item != null && _measuringPoint4Color != null)
                {
                    var argb = _measuringPoint4Color.Value;
                    item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(argb.A, argb.R, argb.G, argb.B));
                }
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (item != null && _measuringPointAColor != null)
                {
                    var argb = _measuringPointAColor.Value;
                    item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(argb.A, argb.R, argb.G, argb.B));
                }
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (item != null && _measuringPointBColor != null)
                {
                    var argb = _measuringPointBColor.Value;
                    item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(argb.A, argb.R, argb.G, argb.B));
                }
            }

            foreach (var item in Model.MeasurementPoints)
            {
                // Each lambda captures its own loop variable, so every point reports its own Id,
                // cast back to MeasurementPointsEnum.
                item.Command = new ParameterlessAction(() => true, () => ExcecuteMeasurementPointFunc((MeasurementPointsEnum)item.Id));
            }

            // Only properties whose declared type is exactly DeviceButtonViewModel match, so
            // properties typed as a subclass are skipped. Each matching button gets the arrow
            // cursor.
            var properties = Model.GetType().GetProperties();
            foreach (var item in properties)
            {
                if (item.PropertyType == typeof(DeviceButtonViewModel))
                {
                    var buttonModel = item.GetValue(Model);
                    var prop = typeof(DeviceButtonViewModel).GetProperty("Cursor");
                    prop.SetValue(buttonModel, Cursors.Arrow);
                }
            }
        }

        #endregion inherited public methods

        #region protected methods

        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            // The callback runs before the close request is raised.
            _measurementPointFunc(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        /// <inheritdoc />
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {
        }

        #endregion protected methods

        #region private methods

        private void CloseExcecuted() => OnCloseRequested();

        #endregion private methods

        #region explicit interface implementations

        /// <inheritdoc />
        event EventHandler IOverlayModelBase.CloseRequested
        {
            // Handlers attached through IOverlayModelBase are stored on the base class's
            // CloseRequested event.
            add { base.CloseRequested += value; }
            remove { base.CloseRequested -= value; }
        }

        #endregion explicit interface implementations
    }
}
