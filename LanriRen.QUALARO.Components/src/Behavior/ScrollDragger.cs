using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LanriRen.QUALARO.Components.Behavior
{
    /// <summary>
    /// Pans a scroll viewer by dragging its content with the left mouse button.
    /// </summary>
    public class ScrollDragger
    {
        private readonly Grid _content;
        private readonly ScrollViewer _scrollViewer;
        private Point _startPoint;
        private double _startHorizontalOffset;
        private double _startVerticalOffset;

        public ScrollDragger(Grid content, ScrollViewer scrollViewer)
        {
            _content = content;
            _scrollViewer = scrollViewer;

            _content.MouseLeftButtonDown += OnMouseLeftButtonDown;
            _content.MouseMove += OnMouseMove;
            _content.MouseLeftButtonUp += OnMouseLeftButtonUp;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Positions are taken relative to the viewer, which does not move while its content
            // scrolls.
            _startPoint = e.GetPosition(_scrollViewer);
            _startHorizontalOffset = _scrollViewer.HorizontalOffset;
            _startVerticalOffset = _scrollViewer.VerticalOffset;

            _content.CaptureMouse();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!_content.IsMouseCaptured)
            {
                return;
            }

            var position = e.GetPosition(_scrollViewer);

            // Dragging to the left shows content further right, as when moving a sheet of paper.
            _scrollViewer.ScrollToHorizontalOffset(_startHorizontalOffset + (_startPoint.X - position.X));
            _scrollViewer.ScrollToVerticalOffset(_startVerticalOffset + (_startPoint.Y - position.Y));
        }

        private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _content.ReleaseMouseCapture();
        }
    }
}
