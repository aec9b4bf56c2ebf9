/*
 * Delegate for window notifications, such as WindowClosed, that carry WindowEventArgs.
 */
namespace LanriRen.QUALARO.Wpf.Windows
{
    public delegate void WindowEventHandler(object sender, WindowEventArgs e);
}
