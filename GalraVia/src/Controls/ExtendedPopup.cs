/*
 * Popup that stays attached to the window returned by GetParent<Window>: while open it listens to
 * that window's LocationChanged, SizeChanged and Deactivated events, subscribing in OnOpened and
 * unsubscribing in OnClosed. Moves and resizes call Popup's non-public UpdatePosition through
 * reflection so the popup follows the window. When the window deactivates, a mouse-sensitive popup
 * closes; otherwise IsOpen is coerced to false until the window is activated again, after which
 * the coercion restores the value that was set.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace GalraVia.Wpf.Controls {
    public class ExtendedPopup : Popup {
        public static DependencyProperty IsMouseSensitiveProperty = DependencyProperty.Register("IsMouseSensitive", typeof(bool), typeof(ExtendedPopup));

        private bool _isDeactivated;
        private static MethodInfo _updatePosition;

        public bool IsMouseSensitive {
            get { return (bool)GetValue(IsMouseSensitiveProperty); }
            set { SetValue(IsMouseSensitiveProperty, value); }
        }

        static ExtendedPopup() {
            // CoerceIsOpen runs on every IsOpen write and every CoerceValue call, so the effective
            // IsOpen can be false while the value that was set stays true.
            IsOpenProperty.OverrideMetadata(typeof(ExtendedPopup), new FrameworkPropertyMetadata(null, CoerceIsOpen));
            _updatePosition = typeof(Popup).GetMethod("UpdatePosition", BindingFlags.Instance | BindingFlags.NonPublic);
        }

        private void OnParentPlacementChanged(object sender, EventArgs e) {
            UpdatePosition();
        }

        private void OnParentMouseDown(object sender, RoutedEventArgs e) {
            // Detaches itself first so one click closes the popup once; OnClosed removes the
            // handler again, which does nothing for a handler that is no longer attached.
            this.GetParent<Window>().PreviewMouseDown -= OnParentMouseDown;
            IsOpen = false;
        }

        private void OnParentDeactivated(object sender, EventArgs e) {
            var parent = this.GetParent<Window>();
            if (!IsMouseSensitive) {
                // Effective IsOpen drops to false while the value that was set stays true;
                // OnParentActivated clears the flag and re-coerces, so the popup reappears.
                parent.Activated += OnParentActivated;
                _isDeactivated = true;
                CoerceValue(IsOpenProperty);
            }
            else {
                IsOpen = false;
            }
        }

        private void OnParentActivated(object sender, EventArgs e) {
            var parent = this.GetParent<Window>();
            parent.Activated -= OnParentActivated;
            _isDeactivated = false;
            CoerceValue(IsOpenProperty);
        }

        protected override void OnOpened(EventArgs e) {
            var parent = this.GetParent<Window>();
            if (IsMouseSensitive) {
                parent.PreviewMouseDown += OnParentMouseDown;
            }
            parent.LocationChanged += OnParentPlacementChanged;
            parent.SizeChanged += OnParentPlacementChanged;
            parent.Deactivated += OnParentDeactivated;
            base.OnOpened(e);
        }

        protected override void OnClosed(EventArgs e) {
            var parent = this.GetParent<Window>();
            if (IsMouseSensitive) {
                parent.PreviewMouseDown -= OnParentMouseDown;
            }
            parent.LocationChanged -= OnParentPlacementChanged;
            parent.SizeChanged -= OnParentPlacementChanged;
            parent.Deactivated -= OnParentDeactivated;
            base.OnClosed(e);
        }

        protected void UpdatePosition() {
            _updatePosition.Invoke(this, null);
        }

        private static object CoerceIsOpen(DependencyObject sender, object value) {
            var w = sender as ExtendedPopup;
            return (bool)value && !w._isDeactivated;
        }
    }
}
