using System;
using System.Windows;
using LanriRen.QUALARO.Wpf.Commands;

namespace LanriRen.QUALARO.Wpf.Translation
{
    /// <summary>
    /// Translated <see cref="string"/> which can be used to bind to user interface elements
    /// and will be automatically updated in the case of a culture change.
    /// </summary>
    /// <remarks>
    /// Internally uses a <see cref="DependencyProperty"/> to display the automatically updated
    /// translated value. You should avoid setting this property directly as its value will be
    /// overwritten on the next property coercion (eg. culture change).
    /// </remarks>
    public class TranslatedString : DependencyObject
    {
        /// <summary>
        /// The same delegate instance is used for adding and removing. The engine keeps no strong
        /// reference to this object.
        /// </summary>
        private readonly EventHandler _cultureChangedEventHandler;

        public string Key { get; private set; }
        public object[] Values { get; private set; }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
        }

        /// <summary>
        /// Creates a new instance of a <see cref="TranslatedString"/>.
        /// </summary>
        /// <param name="key">The key used to access the translation engine.</param>
        /// <param name="values">The values inserted into the translated string.</param>
        public TranslatedString(string key, params object[] values)
        {
            Key = key;
            Values = values ?? null;

            _cultureChangedEventHandler = OnCultureChanged;
            CultureEventManager.Add(_cultureChangedEventHandler);

            // The first coercion replaces the empty default with the translation.
            CoerceValue(TextProperty);
        }

        /// <summary>
        /// Querys the required property value from the translation engine.<br />
        /// The value will be translated before delivering.
        /// </summary>
        /// <param name="sender">The <see cref="TranslatedString"/>.</param>
        private static object CoerceText(DependencyObject sender, object value)
        {
            var translatedString = (TranslatedString)sender;

            string str = Shared.Translation.Translation.Engine.TranslateString(translatedString.Key);

            if (translatedString.Values != null)
            {
                return string.Format(str, translatedString.Values);
            }

            return str;
        }

        private void OnCultureChanged(object sender, EventArgs e)
        {
            // The culture event may arrive on another thread, so coercion is queued on this
            // object's dispatcher. Text keeps the old value until the queue runs.
            Dispatcher.BeginInvoke(new System.Action(() => CoerceValue(TextProperty)));
        }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Read-only, so only the private key can set it. Coercion supplies the actual value.
        /// </summary>
        private static readonly DependencyPropertyKey TextPropertyKey =
            DependencyProperty.RegisterReadOnly
            (
                "Text",
                typeof(string),
                typeof(TranslatedString),
                new FrameworkPropertyMetadata(string.Empty, default(PropertyChangedCallback), CoerceText)
            );

        public static readonly DependencyProperty TextProperty = TextPropertyKey.DependencyProperty;
    }
}
