/*
 * Exposes a PasswordBox's secure password through two attached properties. Setting IsAttached to
 * true hooks PasswordChanged. Each change then copies the box's SecurePassword into the
 * SecurePassword attached property, whose binding carries it to the source. The flow runs one way
 * only, from box to binding. A value written from the view model is never pushed into the box,
 * since SecurePassword has no change callback.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace GalraVia.Wpf.Behaviors
{
    /// <summary>
    /// Gives a PasswordBox's SecurePassword to a binding (PasswordBox.SecurePassword is no
    /// dependency property): set IsAttached and bind SecurePassword.
    /// </summary>
    public static class PasswordBehavior
    {
        public static readonly DependencyProperty SecurePasswordProperty =
            DependencyProperty.RegisterAttached("SecurePassword", typeof(SecureString), typeof(PasswordBehavior),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsAttachedProperty =
            DependencyProperty.RegisterAttached("IsAttached", typeof(bool), typeof(PasswordBehavior),
                new PropertyMetadata(false, OnIsAttachedChanged));

        public static void SetSecurePassword(PasswordBox element, SecureString value)
        {
            element.SetValue(SecurePasswordProperty, value);
        }

        public static SecureString GetSecurePassword(PasswordBox element)
        {
            return (SecureString)element.GetValue(SecurePasswordProperty);
        }

        public static void SetIsAttached(PasswordBox element, bool value)
        {
            element.SetValue(IsAttachedProperty, value);
        }

        public static bool GetIsAttached(PasswordBox element)
        {
            return (bool)element.GetValue(IsAttachedProperty);
        }

        private static void OnIsAttachedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            // Unhooking first keeps at most one handler when true is set repeatedly; setting false
            // leaves none attached.
            passwordBox.PasswordChanged -= OnPasswordChanged;
            if ((bool)e.NewValue)
            {
                passwordBox.PasswordChanged += OnPasswordChanged;
            }
        }

        private static void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            var passwordBox = (PasswordBox)sender;
            // SetCurrentValue keeps the binding, which passes the value on to the view model.
            passwordBox.SetCurrentValue(SecurePasswordProperty, passwordBox.SecurePassword);
        }
    }
}
