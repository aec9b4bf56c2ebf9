using System.Windows;

namespace LanriRen.QUALARO.Wpf.Windows
{
    /// <summary>
    /// Size and position of a window in device-independent units.
    /// </summary>
    public class WindowPosition
    {
        public double Width { get; private set; }
        public double Height { get; private set; }
        public double Left { get; private set; }
        public double Top { get; private set; }

        /// <summary>
        /// Takes a snapshot of the window's current size and position.
        /// </summary>
        public WindowPosition(Window window)
        {
            Width = window.Width;
            Height = window.Height;
            Left = window.Left;
            Top = window.Top;
        }
    }
}
