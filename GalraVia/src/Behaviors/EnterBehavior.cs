/*
 * Attached property AddsTo on a TextBox. Setting it hooks KeyDown. Enter with non-empty text
 * appends that text to the list and clears the box.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GalraVia.Wpf.Behaviors
{
    /// <summary>
    /// Enter in a TextBox adds its text to the bound list and empties the box (terminal input).
    /// </summary>
    public static class EnterBehavior
    {
        public static readonly DependencyProperty AddsToProperty =
            DependencyProperty.RegisterAttached("AddsTo", typeof(IList), typeof(EnterBehavior),
                new PropertyMetadata(null, OnAddsToChanged));

        public static void SetAddsTo(TextBox element, IList value)
        {
            element.SetValue(AddsToProperty, value);
        }

        public static IList GetAddsTo(TextBox element)
        {
            return (IList)element.GetValue(AddsToProperty);
        }

        private static void OnAddsToChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Removing before adding keeps a single handler when AddsTo changes again; the handler
            // reads the list on each key, so the new value applies at once.
            textBox.KeyDown -= OnKeyDown;
            textBox.KeyDown += OnKeyDown;
        }

        private static void OnKeyDown(object sender, KeyEventArgs e)
        {
            var textBox = (TextBox)sender;
            var list = GetAddsTo(textBox);
            // A null list or empty text does nothing, and the key event is not marked handled.
            if (e.Key == Key.Enter && list != null && !string.IsNullOrEmpty(textBox.Text))
            {
                list.Add(textBox.Text);
                textBox.Clear();
            }
        }
    }
}
