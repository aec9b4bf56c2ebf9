/*
 * Registers attached brush and opacity values that let an element carry its own fill, stroke and
 * text colours for the hover, disabled and selected states, plus one opacity for each state. The
 * class only stores these values. No property has a change callback, so setting one alters nothing
 * until a style, trigger or template reads it. Each property has a static Get/Set pair named after
 * the registered name, which XAML needs to resolve the attached syntax. Every pair takes a
 * UIElement, so in code only UIElements can carry these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace GalraVia.Wpf.Behaviors
{
    /// <summary>
    /// Static holder only; it never needs an instance, because attached values are stored on the
    /// target element itself.
    /// </summary>
    public class ButtonBehavior
    {
        /// <summary>
        /// An unset brush falls back to the metadata default. That default is one transparent
        /// SolidColorBrush instance, shared by every element that leaves the property unset, so a
        /// state colour nobody sets reads as transparent.
        /// </summary>
        public static readonly DependencyProperty HoverColorProperty = DependencyProperty.RegisterAttached("HoverColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty DisabledColorProperty = DependencyProperty.RegisterAttached("DisabledColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// Same shape and shared transparent default as the fill pair above.
        /// </summary>
        public static readonly DependencyProperty StrokeHoverColorProperty = DependencyProperty.RegisterAttached("StrokeHoverColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty StrokeDisabledColorProperty = DependencyProperty.RegisterAttached("StrokeDisabledColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        public static readonly DependencyProperty TextHoverColorProperty = DependencyProperty.RegisterAttached("TextHoverColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty TextDisabledColorProperty = DependencyProperty.RegisterAttached("TextDisabledColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// These opacities are doubles defaulting to 1, so a state whose opacity is never set reads
        /// as fully opaque; the registration adds no coercion, so values outside 0 to 1 are stored
        /// as given.
        /// </summary>
        public static readonly DependencyProperty OpacityHoverProperty = DependencyProperty.RegisterAttached("OpacityHover", typeof(double), typeof(ButtonBehavior), new FrameworkPropertyMetadata((double)1));
        public static readonly DependencyProperty OpacityDisabledProperty = DependencyProperty.RegisterAttached("OpacityDisabled", typeof(double), typeof(ButtonBehavior), new FrameworkPropertyMetadata((double)1));
        public static readonly DependencyProperty OpacitySelectedProperty = DependencyProperty.RegisterAttached("OpacitySelected", typeof(double), typeof(ButtonBehavior), new FrameworkPropertyMetadata((double)1));


        /// <summary>
        /// The selected-state brushes default to the shared transparent brush like the others, and
        /// nothing in this class sets them from any selection.
        /// </summary>
        public static readonly DependencyProperty TextSelectedColorProperty = DependencyProperty.RegisterAttached("TextSelectedColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty StrokeSelectedColorProperty = DependencyProperty.RegisterAttached("StrokeSelectedColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.RegisterAttached("SelectedColor", typeof(SolidColorBrush), typeof(ButtonBehavior), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.Transparent)));

        /// <summary>
        /// WPF's XAML loader finds these accessors by the Get/Set-plus-name pattern, so renaming
        /// either one breaks the attached syntax in markup even though the code still compiles.
        /// </summary>
        public static void SetHoverColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(HoverColorProperty, value);
        }
        public static SolidColorBrush GetHoverColor(UIElement element)
        {
            // An unset value returns the typed metadata default, so the cast sees a brush; an
            // explicitly assigned null passes through the cast as null.
            return (SolidColorBrush)element.GetValue(HoverColorProperty);
        }

        public static void SetDisabledColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(DisabledColorProperty, value);
        }
        public static SolidColorBrush GetDisabledColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(DisabledColorProperty);
        }

        public static void SetStrokeHoverColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(StrokeHoverColorProperty, value);
        }
        public static SolidColorBrush GetStrokeHoverColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(StrokeHoverColorProperty);
        }

        public static void SetStrokeDisabledColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(StrokeDisabledColorProperty, value);
        }
        public static SolidColorBrush GetStrokeDisabledColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(StrokeDisabledColorProperty);
        }

        public static void SetTextHoverColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(TextHoverColorProperty, value);
        }
        public static SolidColorBrush GetTextHoverColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(TextHoverColorProperty);
        }

        public static void SetTextDisabledColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(TextDisabledColorProperty, value);
        }
        public static SolidColorBrush GetTextDisabledColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(TextDisabledColorProperty);
        }

        /// <summary>
        /// The wrapper passes a double, matching the registered type; calling SetValue directly
        /// with another type, such as an int, throws because WPF checks values against the
        /// registered type.
        /// </summary>
        public static void SetOpacityHover(UIElement element, double value)
        {
            element.SetValue(OpacityHoverProperty, value);
        }
        public static double GetOpacityHover(UIElement element)
        {
            // Unboxing never meets null here, since a double property rejects null and an unset
            // read returns the boxed default of 1.
            return (double)element.GetValue(OpacityHoverProperty);
        }

        public static void SetOpacityDisabled(UIElement element, double value)
        {
            element.SetValue(OpacityDisabledProperty, value);
        }
        public static double GetOpacityDisabled(UIElement element)
        {
            return (double)element.GetValue(OpacityDisabledProperty);
        }

        public static void SetOpacitySelected(UIElement element, double value)
        {
            element.SetValue(OpacitySelectedProperty, value);
        }
        public static double GetOpacitySelected(UIElement element)
        {
            return (double)element.GetValue(OpacitySelectedProperty);
        }


        /// <summary>
        /// These accessors follow the same pattern and hold no state of their own, so they work on
        /// any element at any time.
        /// </summary>
        public static void SetTextSelectedColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(TextSelectedColorProperty, value);
        }
        public static SolidColorBrush GetTextSelectedColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(TextSelectedColorProperty);
        }

        public static void SetStrokeSelectedColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(StrokeSelectedColorProperty, value);
        }
        public static SolidColorBrush GetStrokeSelectedColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(StrokeSelectedColorProperty);
        }

        public static void SetSelectedColor(UIElement element, SolidColorBrush value)
        {
            element.SetValue(SelectedColorProperty, value);
        }
        public static SolidColorBrush GetSelectedColor(UIElement element)
        {
            return (SolidColorBrush)element.GetValue(SelectedColorProperty);
        }
    }
}
