using System.Windows;

namespace LanriRen.QUALARO.Wpf.Windows
{
    /// <summary>
    /// Extension class to add additional methods to <see cref="Window"/>.
    /// </summary>
    public static class WindowClassExtensions
    {
        /// <summary>
        /// Sets the position of a <see cref="Window"/> in screen coordinates.
        /// </summary>
        /// <param name="position">Values are expected to be in DPI.</param>
        public static void SetPosition(this Window window, WindowPosition position)
        {
            // Size is applied before position, and the values are passed on unchanged. WPF treats
            // them as device-independent units.
            window.Width = position.Width;
            window.Height = position.Height;

            window.Left = position.Left;
            window.Top = position.Top;
        }
    }
}
