using System;
using System.Windows;
using System.Windows.Controls;
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.Wpf.Commands;

namespace LanriRen.QUALARO.Wpf
{
    /// <summary>
    /// The static constructor runs Init before first use of the type.
    /// </summary>
    public class Application : System.Windows.Application
    {
        public static IServiceContext Context { get; protected set; }

        /// <summary>
        /// Set by the program's start: builds an instance of the given type through the program's
        /// container, with the given values as constructor arguments by position, and then injects
        /// its [Inject] properties, public and non-public.
        /// </summary>
        public static Func<Type, object[], object> Resolver { get; set; }

        /// <summary>
        /// Initializes <see cref="Application"/> type information.
        /// </summary>
        static Application()
        {
            Init();
        }

        /// <summary>
        /// Unregisters the old context's commands before registering the new ones, so an element
        /// never carries commands from two contexts.
        /// </summary>
        private static void OnElementDataContextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;

            if (e.OldValue != null)
            {
                // Remove commands of former data context
                CommandHandler.UnregisterUIELement(element, e.OldValue);
            }

            if (e.NewValue != null)
            {
                // Add commands of new data context
                CommandHandler.RegisterUIElement(element, e.NewValue);
            }
        }

        /// <summary>
        /// Creates a view model through the <see cref="Resolver"/>. No parameters (null or empty)
        /// select the parameterless constructor.
        /// </summary>
        public static object Create(Type type, params object[] parameters)
        {
            return Resolver(type, parameters ?? new object[0]);
        }

        protected static void Init()
        {
            // Metadata for the data context can be overridden only once per type, and the static
            // constructor runs this once. Only UserControl, TreeViewItem and Window (with
            // subclasses) get the command callback.
            FrameworkElement.DataContextProperty.OverrideMetadata(typeof(UserControl), new FrameworkPropertyMetadata(OnElementDataContextChanged));
            FrameworkElement.DataContextProperty.OverrideMetadata(typeof(TreeViewItem), new FrameworkPropertyMetadata(OnElementDataContextChanged));
            FrameworkElement.DataContextProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata(OnElementDataContextChanged));

            Context = new ServiceContext();
        }
    }
}
