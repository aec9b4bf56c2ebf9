/*
 * Defines a diagram button control with text, icon path and command dependency properties, drawn
 * by its default style. The static constructor runs once, before any instance exists. It keys the
 * default style to this type, makes blue the default background, and registers five properties to
 * be bound from the data context. CustomControl adds those bindings each time the data context
 * changes, for properties no style, binding or local value sets.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Button of a device diagram with a text, an icon path and a command. Its data context is
    /// usually a <see cref="ViewModels.DeviceButtonViewModel"/>.
    /// </summary>
    public class DeviceButton : CustomControl
    {
        /// <summary>
        /// One brush instance of each colour is shared by every button, for use as the default or
        /// for binding.
        /// </summary>
        public static Brush BackgroundBlue { get; } = new SolidColorBrush(Color.FromRgb(0, 90, 170));
        public static Brush BackgroundWhite { get; } = Brushes.White;
        public static Brush BackgroundLightGrey { get; } = new SolidColorBrush(Color.FromRgb(223, 223, 223));

        #region Dependency Properties
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(DeviceButton), new PropertyMetadata(null));
        /// <summary>
        /// Path of the icon.
        /// </summary>
        public static readonly DependencyProperty PathProperty = DependencyProperty.Register("Path", typeof(string), typeof(DeviceButton), new PropertyMetadata(null));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(DeviceButton), new PropertyMetadata(null));
        #endregion

        static DeviceButton()
        {
            // The theme style is looked up by this key, so DeviceButton gets its own template
            // rather than that of a base type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceButton), new FrameworkPropertyMetadata(typeof(DeviceButton)));

            // Blue stays only while nothing sets Background. A data context with a Background
            // property gets the fallback binding even over this default.
            OverrideDefault(BackgroundProperty, typeof(DeviceButton), BackgroundBlue);

            FallbackToDataContext(typeof(DeviceButton), new List<DependencyProperty>()
            {
                Control.BackgroundProperty,
                Control.PaddingProperty,
                TextProperty,
                PathProperty,
                CommandProperty
            });
        }

        #region Public Properties
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Path
        {
            get => (string)GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        #endregion
    }
}
