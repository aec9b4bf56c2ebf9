using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace LanriRen.QUALARO.Wpf.Windows
{
    /// <summary>
    /// Signature of window events raised by the window manager.
    /// </summary>
    public delegate void WindowEventHandler(object sender, WindowEventArgs e);

    /// <summary>
    /// Carries the closed window's last position and the view model that was its content.
    /// </summary>
    public class WindowEventArgs : EventArgs
    {
        public WindowPosition Position { get; private set; }
        public object ViewModel { get; private set; }

        public WindowEventArgs(WindowPosition position, object viewModel)
        {
            Position = position;
            ViewModel = viewModel;
        }
    }

    /// <summary>
    /// ViewModel takes this abstraction in its constructor, so a different window manager can be
    /// passed in.
    /// </summary>
    public interface IWindowManager
    {
        /// <summary>
        /// Owner of new windows when no managed window has the focus.
        /// </summary>
        Window MainWindow { get; set; }

        /// <summary>
        /// Window type created for every managed window.
        /// </summary>
        Type Template { get; set; }

        /// <summary>
        /// Raised after a managed window has closed. Handlers recognise their own window by
        /// comparing WindowEventArgs.ViewModel.
        /// </summary>
        event WindowEventHandler WindowClosed;

        /// <summary>
        /// Initializes and creates the dialog window.
        /// </summary>
        /// <param name="viewModel">The view model of the dialog, which will become the date context
        /// of the newly created window.</param>
        /// <param name="canResize">Sets the resize mode of the dialog as a boolean value
        /// (true = resizable window).</param>
        void ShowDialog(object viewModel, bool canResize);

        /// <summary>
        /// Initializes and creates the dialog window.
        /// </summary>
        /// <param name="viewModel">The view model of the dialog, which will become the date context
        /// of the newly created window.</param>
        /// <param name="canResize">Sets the resize mode of the dialog as a boolean value
        /// (true = resizable window).</param>
        /// <param name="style">The style to be applied to the dialog.<br />
        /// If the parameter value is null or white spaces only, the style will not be set.</param>
        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "Invalid validation in WindowsManager.Close(object).")]
        void ShowDialog(object viewModel, bool canResize, string style);

        /// <summary>
        /// Initializes and creates a non-modal dialog window.
        /// </summary>
        /// <param name="viewModel">The view model of the dialog, which will become the date context
        /// of the newly created window.</param>
        /// <param name="position">The position of the dialog on first launch. Mentioned measures are
        /// always given in DPI. The position will be set to the last known position if no values are
        /// given to this parameter.</param>
        void ShowWindow(object viewModel, WindowPosition position);

        /// <summary>
        /// Matches windows by view model reference. All windows showing the same view model close.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "Justified because the public interface only accepts references.")]
        void Close(object viewModel);
    }
}
