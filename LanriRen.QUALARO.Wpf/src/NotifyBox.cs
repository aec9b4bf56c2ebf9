using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LanriRen.QUALARO.Wpf.Windows;

namespace LanriRen.QUALARO.Wpf
{
    /// <summary>
    /// Short notice that closes itself without user input.
    /// </summary>
    public static class NotifyBox
    {
        private static readonly TimeSpan _duration = TimeSpan.FromSeconds(3);

        /// <summary>
        /// Shows the message in a small borderless window above the main window, which closes
        /// after three seconds. The window takes no focus.
        /// </summary>
        public static void Show(string message)
        {
            var owner = WindowManager.Instance.MainWindow;
            var window = new Window
            {
                Content = new TextBlock { Text = message, Margin = new Thickness(16, 8, 16, 8) },
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                Owner = owner,
                WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };

            var timer = new DispatcherTimer { Interval = _duration };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                window.Close();
            };

            window.Show();
            timer.Start();
        }
    }
}
