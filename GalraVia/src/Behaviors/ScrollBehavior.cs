/*
 * Keeps a ScrollViewer pinned to the bottom while its content grows or shrinks, as long as
 * VerticalAutoscroll is true on it.
 */
using System.Windows;
using System.Windows.Controls;

namespace GalraVia.Wpf.Behaviors
{
    public static class ScrollBehavior
    {
        public static readonly DependencyProperty VerticalAutoscrollProperty =
            DependencyProperty.RegisterAttached("VerticalAutoscroll", typeof(bool), typeof(ScrollBehavior),
                new FrameworkPropertyMetadata(false,
                    OnAutoscrollChanged));

        public static void SetVerticalAutoscroll(ScrollViewer element, bool value)
        {
            element.SetValue(VerticalAutoscrollProperty, value);
        }

        public static bool GetVerticalAutoscroll(ScrollViewer element)
        {
            return (bool) element.GetValue(VerticalAutoscrollProperty);
        }

        private static void OnAutoscrollChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ((ScrollViewer) sender).ScrollChanged += OnScrollviewerUpdated;
        }

        private static void OnScrollviewerUpdated(object sender, ScrollChangedEventArgs e)
        {
            var element = (ScrollViewer) sender;

            // The flag is re-read on every event, so setting it to false stops autoscrolling while
            // the handler stays attached. Scrolling by the user leaves ExtentHeightChange at zero
            // and is not overridden. ExtentHeight is at or past the largest offset, so the viewer
            // ends at its bottom.
            if (GetVerticalAutoscroll(element))
                if (e.ExtentHeightChange != 0)
                    element.ScrollToVerticalOffset(e.ExtentHeight);
        }
    }
}
