using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using LanriRen.QUALARO.Wpf.Commands;

namespace LanriRen.QUALARO.Wpf.Translation
{
    /// <summary>
    /// XAML markup extension to obtain a <see cref="TranslatedString"/>.<br />
    /// The locale lookup is performed at run-time.
    /// </summary>
    public class TranslatedStringExtension : MarkupExtension
    {
        [ConstructorArgument("key")]
        public string Key { get; private set; }

        public TranslatedStringExtension(string key)
        {
            Key = key;
        }

        // We are going to generate a ressource on the root object since various object instances
        // can indirectly use our TranslatedStringExtension. Local ressources oly allow
        // one object reference. Hence we would run into multiple problems otherwise.
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var provider = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));

            // Outside a dependency object, for example inside a template, the extension returns
            // itself so WPF evaluates it again when the template is applied.
            if (!(provider.TargetObject is DependencyObject)) return this;

            var target = (DependencyObject)provider.TargetObject;

            // Targets that are not framework elements use the nearest framework element in the
            // logical tree to hold the resource.
            while (!(target is FrameworkElement))
            {
                target = LogicalTreeHelper.GetParent(target);
                if (target == null) return Key;
            }

            var targetElement = (FrameworkElement)target;

            try
            {
                // Complex case: Direct usage eg. in Window.Title property
                var binding = new Binding("Text")
                {
                    Source = CreateRessource(targetElement),
                    Mode = BindingMode.OneWay
                };
                return binding.ProvideValue(serviceProvider);
            }
            catch
            {
                // Simple case: Usage eg. in DataGridTextColumn.Header property
                return Key;
            }
        }

        /// <summary>
        /// Creates a new <see cref="TranslatedString"/> inside the resources of the given target.<br />
        /// Concatenation of key and '<c>TranslatedString</c>' is used to identify
        /// the newly created <see cref="TranslatedString"/>.
        /// </summary>
        private TranslatedString CreateRessource(FrameworkElement target)
        {
            // Adding it to the element's resources keeps it alive as long as the element. The
            // culture manager holds it only weakly.
            var translatedString = new TranslatedString(Key);
            // Key "Save" gives resource key "SaveTranslatedString". Using the same key twice on
            // one element makes Add throw, and the catch then yields the raw key.
            target.Resources.Add($"{Key}TranslatedString", translatedString);

            return translatedString;
        }
    }
}
