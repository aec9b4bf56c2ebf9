/*
 * Models a device with two boolean flags, ConditionH21IsZero and ConditionH24IsZero. Both default
 * to true and have no change callbacks. Any effect they have comes from styles or bindings that
 * read them.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace LanriRen.QUALARO.Components
{
    /// <inheritdoc />
    public class DFPDDeviceModel : DeviceModel
    {
        /// <summary>
        /// Instantiates a new instance of <see cref="DFPDDeviceModel"/>
        /// </summary>
        static DFPDDeviceModel()
        {
            // Both properties are registered in the static constructor, so the static readonly
            // fields are assigned before any instance exists and before the default style key is
            // overridden.
            ConditionH21IsZeroProperty = DependencyProperty.Register("ConditionH21IsZero", typeof(Boolean), typeof(DFPDDeviceModel), new PropertyMetadata(true));
            ConditionH24IsZeroProperty = DependencyProperty.Register("ConditionH24IsZero", typeof(Boolean), typeof(DFPDDeviceModel), new PropertyMetadata(true));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DFPDDeviceModel), new FrameworkPropertyMetadata(typeof(DFPDDeviceModel)));
        }

        #region Properties
        public static readonly DependencyProperty ConditionH21IsZeroProperty;
        public Boolean ConditionH21IsZero
        {
            get => (Boolean)GetValue(ConditionH21IsZeroProperty);
            set => SetValue(ConditionH21IsZeroProperty, value);
        }

        public static readonly DependencyProperty ConditionH24IsZeroProperty;
        public Boolean ConditionH24IsZero
        {
            get => (Boolean)GetValue(ConditionH24IsZeroProperty);
            set => SetValue(ConditionH24IsZeroProperty, value);
        }
        #endregion
    }
}
