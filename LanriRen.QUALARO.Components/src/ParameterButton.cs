/*
 * Configures a device button that also carries a string ParameterValue. Its static constructor
 * sets this type's style key and gives OverrideDefault values for padding 5, font size 12, the
 * blue background, height 101 and width 90. It then passes the background, padding, text, path and
 * command properties to FallbackToDataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Represents a button where the sequence of values are displayed
    /// </summary>
    public class ParameterButton : DeviceButton
    {
        /// <summary>
        /// Instantiates a new instance of <see cref="ParameterButton"/>
        /// </summary>
        static ParameterButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterButton), new FrameworkPropertyMetadata(typeof(ParameterButton)));
            
            // These values are registered for ParameterButton only, so they do not change the
            // defaults of DeviceButton or other subclasses.
            OverrideDefault(PaddingProperty, typeof(ParameterButton), new Thickness(5d));
            OverrideDefault(FontSizeProperty, typeof(ParameterButton), 12d);
            OverrideDefault(BackgroundProperty, typeof(ParameterButton), BackgroundBlue);
            OverrideDefault(HeightProperty, typeof(ParameterButton), 101d);
            OverrideDefault(WidthProperty, typeof(ParameterButton), 90d);

            // The list names five properties, from Control and DeviceButton, and is handed over
            // together with this type.
            FallbackToDataContext(typeof(ParameterButton), new List<DependencyProperty>()
            {
                Control.BackgroundProperty,
                Control.PaddingProperty,
                DeviceButton.TextProperty,
                DeviceButton.PathProperty,
                DeviceButton.CommandProperty
            });
        }

        #region Dependency Properties
        /// <summary>
        /// The default is an empty string, so an unset ParameterValue reads as empty rather than
        /// null.
        /// </summary>
        public static readonly DependencyProperty ParameterValueProperty = DependencyProperty.Register("ParameterValue", typeof(string), typeof(ParameterButton), new PropertyMetadata(string.Empty));
        #endregion

        #region Public Properties
        /// <inheritdoc cref="ParameterValueProperty"/>
        public string ParameterValue
        {
            get => (string)GetValue(ParameterValueProperty);
            set => SetValue(ParameterValueProperty, value);
        }
        #endregion
    }
}
