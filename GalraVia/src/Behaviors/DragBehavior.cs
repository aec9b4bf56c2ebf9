/*
 * Turns a left-button press followed by a mouse move past the system drag threshold into execution
 * of the RoutedCommand attached to the element. The element's DataContext is passed as the
 * parameter and the element as the target. The press handler records the element and its
 * window-relative position in static fields shared by every element, and the move handler compares
 * against them.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace GalraVia.Wpf.Behaviors
{
    public static class DragBehavior
    {
        public static readonly DependencyProperty IsDraggingEnabledProperty =
            DependencyProperty.RegisterAttached("IsDraggingEnabled", typeof(bool), typeof(DragBehavior),
                new FrameworkPropertyMetadata(false,
                    OnIsDragEnabledChanged));

        public static readonly DependencyProperty DragCommandProperty = DependencyProperty.RegisterAttached("DragCommand",
            typeof(RoutedCommand), typeof(DragBehavior), new FrameworkPropertyMetadata(null, OnIsDragEnabledChanged));

        private static FrameworkElement startElement;
        private static Point startPoint;

        public static void SetIsDraggingEnabled(FrameworkElement element, bool value)
        {
            element.SetValue(IsDraggingEnabledProperty, value);
        }

        public static bool GetIsDraggingEnabled(FrameworkElement element)
        {
            return (bool) element.GetValue(IsDraggingEnabledProperty);
        }

        /// <summary>
        /// Runs on changes to either attached property and adds both preview handlers each time it
        /// runs.
        /// </summary>
        private static void OnIsDragEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement) sender;
            element.PreviewMouseLeftButtonDown += OnElementLeftMouseButtonDown;
            element.PreviewMouseMove += OnElementMouseMove;
        }

        public static void SetDragCommand(FrameworkElement element, RoutedCommand value)
        {
            element.SetValue(DragCommandProperty, value);
        }

        public static RoutedCommand GetDragCommand(FrameworkElement element)
        {
            return (RoutedCommand) element.GetValue(DragCommandProperty);
        }

        private static void OnElementLeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            startElement = sender as FrameworkElement;
            startPoint = e.GetPosition(null);
        }

        private static void OnElementMouseMove(object sender, MouseEventArgs e)
        {
            // Moves with the button up, or over an element other than the one pressed, are ignored
            // and left unhandled.
            if (e.LeftButton != MouseButtonState.Pressed || sender != startElement) return;
            var currentPoint = e.GetPosition(null);
            var delta = startPoint - currentPoint;
            // For example, a press at (100,100) and a move to (106,101) give a delta of (-6,-1);
            // the command fires only if 6 exceeds the horizontal minimum drag distance.
            if (Math.Abs(delta.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(delta.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                var element = (FrameworkElement) sender;
                // Assumes DragCommand has been set on the element.
                var draggedCommand = GetDragCommand(element);
                if (draggedCommand.CanExecute(element.DataContext, element))
                    draggedCommand.Execute(element.DataContext, element);
            }

            e.Handled = true;
        }
    }
}
