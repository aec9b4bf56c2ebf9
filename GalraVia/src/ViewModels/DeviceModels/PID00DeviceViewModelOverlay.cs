/*
 * Reuses the PID00 device diagram as a picker overlay for measurement points. After the base
 * builds the model, it colors the points chosen for slots 3 and 4 and the points with ids 0 and 1.
 * It turns every point into a command that reports the selected channel and point to a callback
 * and then asks to close, and it sets an arrow cursor on the device buttons. View switching does
 * nothing here: the change-view callback is null and ExcecuteChangeViewFunc is overridden empty.
 * Closing comes from CloseCommand or a point click.
 */
using System;
using System.Linq;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Internal;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf.Commands;
using System.Drawing;
using System.Reflection;
using LanriRen.QUALARO.Components.ViewModels;
using GalraVia.Models.Wpf.DeviceModels;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PID00DeviceViewModelOverlay : PID00DeviceViewModel, IOverlayModelBase
    {
        #region Privates

        private readonly Channel _selectedChannel;
        private readonly Color? _measuringPointAColor;
        private readonly Color? _measuringPointBColor;
        private readonly MeasurementPointsEnum _measuringPoint3;
        private readonly Color? _measuringPoint3Color;
        private readonly MeasurementPointsEnum _measuringPoint4;
        private readonly Color? _measuringPoint4Color;
        private readonly Action<Channel, MeasurementPointsEnum> _measurementPointFunc;

        #endregion
        #region Constructor

        public PID00DeviceViewModelOverlay(Action<Channel, MeasurementPointsEnum> measurementPointFunc,
            Channel selectedChannel, Color? measuringPointAColor, Color? measuringPointBColor, 
            MeasurementPointsEnum measuringPoint3, Color? measuringPoint3Color, MeasurementPointsEnum measuringPoint4, Color? measuringPoint4Color)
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
            
            // Binds CloseCommand to a plain close request that does not call the measurement-point
            // callback.
            CommandHandler.Register(CloseCommand, CloseExcecuted);
        }

        #endregion

        #region Public Properties

        //------------------------------------------------------------------------------
        public string SelectedChannel => Translation.Engine.TranslateEnum(_selectedChannel);
        
        #endregion

        #region Public Functions

        //------------------------------------------------------------------------------
        public override void Initialize()
        {
            // Must run first, because it creates the Model and its MeasurementPoints that every
            // loop below reads.
            base.Initialize();

            // Colors are copied from System.Drawing ARGB into a WPF SolidColorBrush; a null color
            // leaves that point's background as the base set it. The id loops run after the slot 3
            // and 4 loops, so if measuringPoint3 converts to 0, that point ends up with the A
            // color.
            foreach (var item in Model.MeasurementPoints.Where(IsMeasuringPoint3))
            {
                if (item == null || _measuringPoint3Color == null) continue;
                var value = _measuringPoint3Color.Value;
                item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
            }
            foreach (var item in Model.MeasurementPoints.Where(IsMeasuringPoint4))
            {
                if (item == null || _measuringPoint4Color == null) continue;
                var value = _measuringPoint4Color.Value;
                item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
            }
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 0))
            {
                if (item == null || _measuringPointAColor == null) continue;
                var value = _measuringPointAColor.Value;
                item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
            }
            foreach (var item in Model.MeasurementPoints.Where(x => x.Id == 1))
            {
                if (item == null || _measuringPointBColor == null) continue;
                var value = _measuringPointBColor.Value;
                item.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(value.A, value.R, value.G, value.B));
            }
            foreach (var item in Model.MeasurementPoints)
            {
                // Each click converts the point's Id back to MeasurementPointsEnum, the reverse of
                // the int comparison in IsMeasuringPoint3/4, and the command can always execute.
                // The foreach variable is captured per iteration, so each command sees its own
                // item.
                item.Command = new ParameterlessAction(() => { return true; }, () => { ExcecuteMeasurementPointFunc((MeasurementPointsEnum)(int)item.Id); });
            }

            // Reflection finds every Model property whose declared type is exactly
            // DeviceButtonViewModel (derived types are not matched) and sets its Cursor to Arrow,
            // covering all such buttons without naming them.
            foreach (var propertyInfo in Model.GetType().GetProperties())
            {
                if (propertyInfo.PropertyType == typeof(DeviceButtonViewModel))
                {
                    var value = propertyInfo.GetValue(Model);
                    typeof(DeviceButtonViewModel).GetProperty("Cursor").SetValue(value, System.Windows.Input.Cursors.Arrow);
                }
            }
        }

        #endregion

        #region Protected Functions

        //------------------------------------------------------------------------------
        protected void ExcecuteMeasurementPointFunc(MeasurementPointsEnum measurementPointsEnum)
        {
            // The callback runs before the close request, so it receives the channel and point
            // while the overlay is still open.
            _measurementPointFunc(_selectedChannel, measurementPointsEnum);
            OnCloseRequested();
        }

        //------------------------------------------------------------------------------
        protected override void ExcecuteChangeViewFunc(ControlType controlType)
        {
        }

        #endregion

        #region Private Functions

        //------------------------------------------------------------------------------
        private void CloseExcecuted()
        {
            OnCloseRequested();
        }

        //------------------------------------------------------------------------------
        private bool IsMeasuringPoint3(MeasurementPointViewModel x)
        {
           // Matches by the enum's integer value against the point's Id.
           return x.Id == (int)_measuringPoint3;
        }

        //------------------------------------------------------------------------------
        private bool IsMeasuringPoint4(MeasurementPointViewModel x)
        {
           return x.Id == (int)_measuringPoint4;
        }

        #endregion
        #region Events

        //------------------------------------------------------------------------------
        event EventHandler IOverlayModelBase.CloseRequested
        {
            // The explicit interface event forwards handler registration and removal to this
            // class's CloseRequested event.
            add => CloseRequested += value;
            remove => CloseRequested -= value;
        }

        #endregion
    }
}
