/*
 * Turns a device view into an overlay for picking a measurement point. Points are tinted with
 * caller-supplied colours, and a click on any point hands the point and a fixed channel to a
 * callback before asking to close. The constructor just keeps its arguments and wires the close
 * command. Initialize applies the tints, point commands and button cursors. Picking and closing
 * both finish in OnCloseRequested, which is exposed to IOverlayModelBase listeners.
 */
using GalraVia.Wpf.Internal;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using LanriRen.QUALARO.Wpf.Commands;
using LanriRen.QUALARO.Shared.Translation;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using Color = System.Drawing.Color;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class DW00DeviceViewModelOverlay : DW00DeviceViewModel, IOverlayModelBase
    {
        readonly Channel _selectedChannel;
        readonly Color? _measuringPointAColor;
        readonly Color? _measuringPointBColor;
        readonly MeasurementPointsEnum _measuringPoint3;
        readonly Color? _measuringPoint3Color;
        readonly MeasurementPointsEnum _measuringPoint4;
        readonly Color? _measuringPoint4Color;
        readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        public DW00DeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) : base(null, true)
        {
            _selectedChannel = selectedChannel;
            _measuringPointAColor = measuringPointAColor;
            _measuringPointBColor = measuringPointBColor;
            _measuringPoint3 = measuringPoint3;
            _measuringPoint3Color = measuringPoint3Color;
            _measuringPoint4 = measuringPoint4;
            _measuringPoint4Color = measuringPoint4Color;
            _measurementPointFunc = measurementPointFunc;
            // This close path never invokes the callback, so no point is reported.
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        public string SelectedChannel => Translation.Engine.TranslateEnum(_selectedChannel);

        public override void Initialize()
        {
            // Called before the loops below, which overwrite backgrounds, commands and cursors on
            // Model's points and buttons.
            base.Initialize();

            // Tints run in the order point 3, point 4, Schacht, Decke, and a later match
            // overwrites an earlier one. For example, if _measuringPoint4 equals Decke and both
            // colours are set, the B colour remains. A null colour leaves the background as it
            // was.
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)_measuringPoint3))
            {
                // Alpha, red, green and blue bytes carry over unchanged into the WPF colour.
                if (item != null && _measuringPoint3Color.HasValue)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPoint3Color.Value.A, _measuringPoint3Color.Value.R, _measuringPoint3Color.Value.G, _measuringPoint3Color.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)_measuringPoint4))
            {
                if (item != null && _measuringPoint4Color.HasValue)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPoint4Color.Value.A, _measuringPoint4Color.Value.R, _measuringPoint4Color.Value.G, _measuringPoint4Color.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)MeasurementPointsEnum.Schacht))
            {
                if (item != null && _measuringPointAColor.HasValue)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPointAColor.Value.A, _measuringPointAColor.Value.R, _measuringPointAColor.Value.G, _measuringPointAColor.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)MeasurementPointsEnum.Decke))
            {
                if (item != null && _measuringPointBColor.HasValue)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPointBColor.Value.A, _measuringPointBColor.Value.R, _measuringPointBColor.Value.G, _measuringPointBColor.Value.B));
            }

            foreach (var item in Model.MeasurementPoints)
            {
                // Each point gets a new, always-enabled command. Each closure captures its own
                // item, so a click reports that point's Id cut to int; for example, 2.0 becomes
                // enum value 2.
                item.Command = new ParameterlessAction(() => true, () => ExcecuteMeasurementPointFunc((MeasurementPointsEnum)(int)item.Id));
            }


            // Only properties declared exactly as DeviceButtonViewModel get the Arrow cursor;
            // properties typed as a subclass do not match.
            foreach (PropertyInfo prop in Model.GetType().GetProperties())
            {
                if (prop.PropertyType == typeof(DeviceButtonViewModel))
                {
                    object property = prop.GetValue(Model);
                    typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(property, Cursors.Arrow);
                }
            }
        }

        /// <summary>
        /// The callback is invoked before the close is requested.
        /// </summary>
        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        /// <summary>
        /// Empty body, so a view change requested from the overlay has no effect.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {

        }

        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        /// <summary>
        /// Forwards to the inherited CloseRequested, so handlers added via the interface are raised
        /// by OnCloseRequested.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add { CloseRequested += value; }
            remove { CloseRequested -= value; }
        }
    }
}
