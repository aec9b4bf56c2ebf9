/*
 * Shows the wait cursor during long-running work and raises progress notifications to subscribers.
 * Start arms a one-shot 100 ms timer. Only when that timer elapses is the busy flag set and the
 * cursor shown on the window's dispatcher, so work that calls Stop sooner never shows it.
 * Initialize must run first: it captures the dispatcher and hooks window activation, which hides
 * the cursor and shows it again while busy.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace LanriRen.QUALARO.Wpf.Commands
{
    public static class BusyIndicator
    {
        /// <summary>
        /// Set only by Initialize. StartInternal and StopInternal skip the cursor while it is null,
        /// but the Invoke methods need it to be set.
        /// </summary>
        private static Dispatcher _dispatcher;
        private static System.Timers.Timer _timer;
        private static bool _isRunning;

        static BusyIndicator()
        {
            _timer = new System.Timers.Timer(100);
            _timer.Elapsed += OnTimerElapsed;
            // With AutoReset false the timer fires once per Start, 100 ms later, rather than
            // repeatedly.
            _timer.AutoReset = false;
        }

        public static event EventHandler<BusyIndicatorEventArgs> ChangeBusyIndicator;

        public static void Initialize(Window window)
        {
            window.Deactivated += OnMainWindowDeactivated;
            window.Activated += OnMainWindowActivated;
            _dispatcher = window.Dispatcher;
        }

        /// <summary>
        /// A new step without a percentage starts at 0 %.
        /// </summary>
        public static void UpdateInformation(string currentStep, int currentPercentage = 0)
        {
            ChangeBusyIndicator?.Invoke(null, new BusyIndicatorEventArgs(currentStep, currentPercentage));
        }

        public static void UpdatePercentage(int currentPercentage)
        {
            ChangeBusyIndicator?.Invoke(null, new BusyIndicatorEventArgs(null, currentPercentage));
        }

        private static void StartInternal()
        {
            // Show runs on the dispatcher's own thread, whichever thread calls this.
            if (_dispatcher != null && _dispatcher.Thread.ThreadState != ThreadState.Suspended)
            {
                // Invoke blocks until the cursor is set. Send is the highest dispatcher priority,
                // so this runs ahead of any pending work.
                _dispatcher.Invoke(Show, DispatcherPriority.Send);
            }

            // Raised with null arguments here and in StopInternal, unlike the progress updates,
            // which carry a step and percentage.
            ChangeBusyIndicator?.Invoke(null, null);
        }

        private static void StopInternal()
        {
            _timer.Stop();
            if (_dispatcher != null)
            {
                // ApplicationIdle restores the cursor only after the dispatcher has finished its
                // higher-priority queued work.
                _dispatcher.BeginInvoke(new Action(() => { Hide(); }), DispatcherPriority.ApplicationIdle);
            }

            ChangeBusyIndicator?.Invoke(null, null);
        }

        public static void Start()
        {
            _timer.Start();
        }

        public static void Stop()
        {
            // Cleared before stopping so that a later window activation does not show the cursor
            // again.
            _isRunning = false;
            StopInternal();
        }

        public static bool IsBusy => _isRunning;

        private static void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _isRunning = true;
            StartInternal();
        }

        private static void OnMainWindowDeactivated(object sender, EventArgs e)
        {
            // Deactivation hides the cursor but leaves _isRunning set, so OnMainWindowActivated
            // can show it again.
            if (_isRunning)
            {
                StopInternal();
            }
        }

        private static void OnMainWindowActivated(object sender, EventArgs e)
        {
            if (_isRunning)
            {
                StartInternal();
            }
        }

        private static void Show()
        {
            Mouse.OverrideCursor = Cursors.Wait;
        }

        private static void Hide()
        {
            Mouse.OverrideCursor = null;
        }

        public static void Invoke(Action p)
        {
            // Queues p on the dispatcher thread and returns without waiting.
            _dispatcher.BeginInvoke(p);
        }

        public static DispatcherOperation InvokeWait(Delegate p)
        {
            // Returns the queued operation so the caller can wait on it or inspect it.
            return _dispatcher.BeginInvoke(p);
        }

        public static void InvokeOnMainDispatcher(Action p)
        {
            // Blocks the caller until p has run on the dispatcher thread.
            _dispatcher.Invoke(p);
        }
    }
}
