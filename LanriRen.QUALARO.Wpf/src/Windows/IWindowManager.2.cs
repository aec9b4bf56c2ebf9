/*
 * Contract for showing view models as dialogs or windows, closing them by view model, and
 * reporting closed windows through WindowClosed.
 */
using System;
using System.Windows;

namespace LanriRen.QUALARO.Wpf.Windows
{
    public interface IWindowManager
    {
        Window MainWindow { get; set; }
        Type Template { get; set; }
        event WindowEventHandler WindowClosed;
        void ShowDialog(object viewModel, bool canResize = false, string style = null);
        void ShowDialog(object viewModel, bool canResize = false);
        void ShowWindow(object viewModel, WindowPosition position = null);
        void Close(object viewModel);
    }
}
