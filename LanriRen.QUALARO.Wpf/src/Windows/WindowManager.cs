/*
 * Creates, tracks and closes the windows that display view models. Each window is built from the
 * Template type. It gets an owner, which is the focused managed window or else MainWindow, is
 * hidden from the taskbar, has its handlers attached and joins the managed list. ShowDialog then
 * shows it modally and ShowWindow non-modally. The view model becomes the window's Content, which
 * is also how Close finds windows. When a window closes, its handlers are removed, it leaves the
 * list, focus tracking falls back to its owner, and WindowClosed reports its position and view
 * model.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Wpf.Internal;

namespace LanriRen.QUALARO.Wpf.Windows
{
    public sealed class WindowManager : IWindowManager
    {
        /// <summary>
        /// Created on first read of Instance and reused for every later read.
        /// </summary>
        private static WindowManager _instance;
        public static WindowManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new WindowManager();
                }

                return _instance;
            }
        }

        private List<Window> _managedWindows;
        /// <summary>
        /// Last managed window that raised GotFocus. It is cleared on LostFocus and replaced by the
        /// owner when that window closes; SetWindowOwner uses it as the owner of new windows.
        /// </summary>
        private Window _focussedWindow;

        public Window MainWindow { get; set; }
        public System.Type Template { get; set; }

        public event WindowEventHandler WindowClosed;

        private WindowManager()
        {
            _managedWindows = new List<Window>();

            // A plain Window unless the program sets another type. That type must derive from
            // Window and have a public parameterless constructor for GetTemplate to succeed.
            Template = typeof(Window);
        }

        public void ShowDialog(object viewModel, bool canResize)
        {
            ShowDialog(viewModel, canResize, null);
        }

        public void ShowDialog(object viewModel, bool canResize, string style = null)
        {
            var window = CreateManagedWindow();

            // The busy cursor stays until the new window's Loaded handler resets it.
            Mouse.OverrideCursor = Cursors.AppStarting;

            window.SizeToContent = SizeToContent.WidthAndHeight;

            // A named style is looked up in the application resources; TryFindResource gives null
            // when it is missing, which leaves the window unstyled. Without a name the window
            // becomes borderless and transparent, so the content has to draw its own frame.
            if (!string.IsNullOrEmpty(style))
            {
                window.Style = (Style)System.Windows.Application.Current.TryFindResource(style);
            }
            else
            {
                window.WindowStyle = WindowStyle.None;
                window.Background = Brushes.Transparent;
                // AllowsTransparency can only be changed before a window is shown, which still
                // holds here.
                window.AllowsTransparency = true;
                window.Style = null;
            }

            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // Runs after SizeToContent is set, so a resizable dialog switches back to manual
            // sizing.
            SetWindowResizeMode(window, canResize);

            window.Content = viewModel;
            // Blocks until the window closes.
            window.ShowDialog();
        }

        public void ShowWindow(object viewModel, WindowPosition position)
        {
            var window = CreateManagedWindow();

            window.WindowStyle = WindowStyle.ToolWindow;
            SetWindowStartupPosition(window, position);
            window.ResizeMode = ResizeMode.CanResize;

            window.Content = viewModel;
            window.Show();

            // If the left button is still down, for example when the window was opened during a
            // drag, the new window follows the mouse until the button is released. DragMove needs
            // the button to be pressed.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                window.DragMove();
            }
        }

        public void Close(object viewModel)
        {
            // The matches are copied first because Close raises Closed synchronously, and the
            // Closed handler removes the window from the list being enumerated.
            foreach (var managedWindow in _managedWindows.Where(x => x.Content == viewModel).ToList())
            {
                managedWindow.Close();
            }
        }

        private Window CreateManagedWindow()
        {
            var window = GetTemplate();

            SetWindowOwner(window);

            window.ShowInTaskbar = false;

            RegisterWindowEvents(window);

            // The window is tracked before it is shown, so Close can find it even while its modal
            // loop is running.
            _managedWindows.Add(window);

            return window;
        }

        private Window GetTemplate()
        {
            return (Window)System.Activator.CreateInstance(Template);
        }

        private void SetWindowOwner(Window window)
        {
            if (_focussedWindow != null)
            {
                window.Owner = _focussedWindow;
                return;
            }

            window.Owner = MainWindow;
        }

        private void RegisterWindowEvents(Window window)
        {
            window.Loaded += OnWindowOpened;
            window.GotFocus += OnWindowGotFocus;
            window.LostFocus += OnWindowLostFocus;
            window.Closed += OnWindowClosed;
        }

        private void UnregisterWindowEvents(Window window)
        {
            window.Loaded -= OnWindowOpened;
            window.GotFocus -= OnWindowGotFocus;
            window.LostFocus -= OnWindowLostFocus;
            window.Closed -= OnWindowClosed;
        }

        private void SetWindowStartupPosition(Window window, WindowPosition position)
        {
            if (position != null)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.SetPosition(position);
            }
            else
            {
                window.SizeToContent = SizeToContent.WidthAndHeight;
            }
        }

        private void SetWindowResizeMode(Window window, bool canResize)
        {
            if (canResize)
            {
                window.ResizeMode = ResizeMode.CanResizeWithGrip;
                window.SizeToContent = SizeToContent.Manual;
            }
            else
            {
                window.ResizeMode = ResizeMode.NoResize;
            }
        }

        private void OnWindowOpened(object sender, System.EventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        private void OnWindowGotFocus(object sender, System.EventArgs e)
        {
            var window = (Window)sender;
            _focussedWindow = window;
        }

        private void OnWindowLostFocus(object sender, System.EventArgs e)
        {
            _focussedWindow = null;
        }

        private void OnWindowClosed(object sender, System.EventArgs e)
        {
            var window = (Window)sender;
            var viewModel = window.Content;

            UnregisterWindowEvents(window);
            _managedWindows.Remove(window);

            // If the closing window was the focused one, its owner takes over as the owner for new
            // windows. That owner may be MainWindow or null.
            if (_focussedWindow == window)
            {
                _focussedWindow = window.Owner;
            }

            // Raise event
            if (WindowClosed != null)
            {
                // Built only when someone listens. It captures the closed window's placement and
                // is passed on with the window's view model.
                var position = new WindowPosition(window);
                var args = new WindowEventArgs(position, viewModel);

                WindowClosed(sender, args);
            }
        }
    }
}
