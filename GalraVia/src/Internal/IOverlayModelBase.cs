/*
 * Declares the contracts for overlay and screen view models, which raise view and back navigation
 * requests and are driven through Initialize, InitializeComplete and Refresh, plus the delegate
 * types and ActionType values used with them.
 */
using System;

namespace GalraVia.Wpf.Internal
{
    public interface IOverlayModelBase
    {
        event ViewRequestedEventHandler ViewRequested;
        event ViewRequestedEventHandler BackRequested;
        event EventHandler CloseRequested;

        void Initialize();
        void InitializeComplete();
        void Refresh();
    }

    /// <summary>
    /// Matches IOverlayModelBase except that it has no CloseRequested event.
    /// </summary>
    public interface IScreenViewModel
    {
        event ViewRequestedEventHandler ViewRequested;
        event ViewRequestedEventHandler BackRequested;

        void Initialize();
        void InitializeComplete();
        void Refresh();
    }

    public delegate void ActionRequestedEventHandler(object sender, ActionRequestedEventArgs e);

    public enum ActionType
    {
        None,
        Close,
        Refresh
    }

    public delegate void ViewRequestedEventHandler(object sender, ViewRequestedEventArgs e);

    public delegate void ControlTypeChangeRequestedEventHandler(object sender, ControlTypeChangeRequestedEventArgs e);
}
