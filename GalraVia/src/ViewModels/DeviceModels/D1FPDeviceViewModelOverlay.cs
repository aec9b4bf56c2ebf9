/*
 * Turns a device view into a picking overlay: measurement points get caller-supplied tints, and a
 * click on any point passes that point and a fixed channel to a callback and then asks to close.
 * The constructor only stores its arguments and wires the close command. Tints, point commands and
 * button cursors are applied in Initialize. Both paths end in OnCloseRequested, which
 * IOverlayModelBase listeners see through the forwarded event.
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
    public class D1FPDeviceViewModelOverlay : D1FPDeviceViewModel, IOverlayModelBase
    {
        readonly Channel _selectedChannel;
        readonly Color? _measuringPointAColor;
        readonly Color? _measuringPointBColor;
        readonly MeasurementPointsEnum _measuringPoint3;
        readonly Color? _measuringPoint3Color;
        readonly MeasurementPointsEnum _measuringPoint4;
        readonly Color? _measuringPoint4Color;
        readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        public D1FPDeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) : base(null, true)
        {
            _selectedChannel = selectedChannel;
            _measuringPointAColor = measuringPointAColor;
            _measuringPointBColor = measuringPointBColor;
            _measuringPoint3 = measuringPoint3;
            _measuringPoint3Color = measuringPoint3Color;
            _measuringPoint4 = measuringPoint4;
            _measuringPoint4Color = measuringPoint4Color;
            _measurementPointFunc = measurementPointFunc;
            // Closing this way reports no point to the callback.
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        public string SelectedChannel => Translation.Engine.TranslateEnum(_selectedChannel);

        public override void Initialize()
        {
            // Runs before the loops below, which overwrite backgrounds, commands and cursors on
            // Model's points and buttons.
            base.Initialize();

            // Tints apply in the order point 3, point 4, Schacht, Decke, so a later match wins.
            // For example, if _measuringPoint3 equals Schacht and both colours are set, the point
            // keeps the A colour. A null colour leaves the background unchanged.
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (double)_measuringPoint3))
            {
                // ARGB bytes are copied one to one, alpha included.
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
                // Every point's command is replaced and is always enabled. Each closure holds its
                // own item, so a click reports that point's Id truncated to int; for example, 4.0
                // becomes enum value 4.
                item.Command = new ParameterlessAction(() => true, () => ExcecuteMeasurementPointFunc((MeasurementPointsEnum)(int)item.Id));
            }


            // Only properties whose declared type is exactly DeviceButtonViewModel get the Arrow
            // cursor; properties typed as a subclass are skipped.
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
        /// The callback runs before the close request.
        /// </summary>
        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        /// <summary>
        /// Empty body, so a view change requested from the overlay does nothing.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {

        }

        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        /// <summary>
        /// Forwards to the inherited CloseRequested, so OnCloseRequested reaches handlers added
        /// through the interface.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add { CloseRequested += value; }
            remove { CloseRequested -= value; }
        }
    }
}
