/*
 * Turns the PCD00 device diagram into a picker overlay for one channel. Initialize colors chosen
 * measurement points, gives every point a click command, and sets an arrow cursor on the diagram's
 * buttons. Clicking a point passes the channel and that point to the caller's callback and then
 * asks for the overlay to close. The close command only asks to close, and requests to change view
 * are ignored.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using System.Reflection;
using LanriRen.QUALARO.Components.ViewModels;
using GalraVia.Wpf.Internal;
using Color = System.Drawing.Color;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PCD00DeviceViewModelOverlay : PCD00DeviceViewModel, IOverlayModelBase
    {
        /// <summary>
        /// Passed back with every chosen point, and shown translated through SelectedChannel.
        /// </summary>
        private readonly Channel _selectedChannel;
        /// <summary>
        /// The A and B colors go to points with Id 0 and 1, while points 3 and 4 are matched by
        /// their enum value cast to int.
        /// </summary>
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;

        /// <summary>
        /// Called with the selected channel and the clicked point, once per click, before the close
        /// request.
        /// </summary>
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        public PCD00DeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc, Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, MeasurementPointsEnum measuringPoint3,  
            Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color) 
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
            // Closing this way raises the close request without calling the measurement point
            // callback.
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        public string SelectedChannel
        {
            get
            {
                return Translation.Engine.TranslateEnum(_selectedChannel);
            }
        }

        public override void Initialize()
        {
            // The coloring loops run after this call and in a fixed order, so where ids overlap
            // the later loop wins. If _measuringPoint3 casts to 0, the A color, applied later,
            // replaces color 3 on that point.
            base.Initialize();
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint3))
            {
                // A null color leaves that point's background unchanged. Otherwise the
                // System.Drawing ARGB values are copied channel by channel into a WPF brush color.
                if (item != null && _measuringPoint3Color != null)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPoint3Color.Value.A, _measuringPoint3Color.Value.R, _measuringPoint3Color.Value.G, _measuringPoint3Color.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == (int)_measuringPoint4))
            {
                if (item != null && _measuringPoint4Color != null)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPoint4Color.Value.A, _measuringPoint4Color.Value.R, _measuringPoint4Color.Value.G, _measuringPoint4Color.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (item != null && _measuringPointAColor != null)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPointAColor.Value.A, _measuringPointAColor.Value.R, _measuringPointAColor.Value.G, _measuringPointAColor.Value.B));
            }

            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (item != null && _measuringPointBColor != null)
                    item.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(_measuringPointBColor.Value.A, _measuringPointBColor.Value.R, _measuringPointBColor.Value.G, _measuringPointBColor.Value.B));
            }

            // Every point gets a command that can always run, colored or not. Each lambda captures
            // its own loop variable, so a click reports that point's Id cast back to the enum.
            foreach (var item in Model.MeasurementPoints)
            {
                item.Command = new ParameterlessAction(() => { return true; }, () =>
                {
                    ExcecuteMeasurementPointFunc((MeasurementPointsEnum)(int)item.Id);
                });
            }
            
            // Every public property of the model typed exactly DeviceButtonViewModel gets an arrow
            // cursor, looked up by reflection so new buttons are covered without listing them
            // here. A property whose type derives from it is not matched, nor a button the
            // diagram never builds (null).
            foreach (var item in Model.GetType().GetProperties())
            {
                if (item.PropertyType == typeof(DeviceButtonViewModel))
                {
                    object button = item.GetValue(Model);
                    if (button != null)
                        typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(button,Cursors.Arrow);
                }
            }
        }

        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            // If the callback throws, OnCloseRequested is not reached and the overlay stays open.
            _measurementPointFunc.Invoke(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        /// <summary>
        /// Left empty, so buttons that would switch the view do nothing in the overlay.
        /// </summary>
        protected override void ExcecuteChangeViewFunc(ControlType controlType){}

        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        /// <summary>
        /// Adds and removes handlers on the base CloseRequested event, so subscribers through the
        /// interface get the same close notifications.
        /// </summary>
        event EventHandler IOverlayModelBase.CloseRequested
        {
            add
            {
                base.CloseRequested += value;
            }

            remove
            {
                base.CloseRequested -= value;
            }
        }
    }
}
