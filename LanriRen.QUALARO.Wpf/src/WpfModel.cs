/*
 * Base class for bindable models. Property setters call OnPropertyChanged with a lambda such as ()
 * => Title; the member name is resolved and announced twice. The first announcement goes to the
 * overridable hook as a PropertyName, and the second is the standard PropertyChanged event used by
 * bindings. IsEventHandlerRegistered lets callers check whether a method is already subscribed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Reflection;
using LanriRen.QUALARO.Shared;

namespace LanriRen.QUALARO.Wpf
{
    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "WPF is always suffixed with 'Model' by convention.")]
    public abstract class WpfModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsEventHandlerRegistered(MethodInfo methodInfo)
        {
            if (PropertyChanged != null)
            {
                foreach (var item in PropertyChanged.GetInvocationList())
                {
                    // Only the method is compared, not its target instance, so the same handler
                    // method on another object also counts.
                    if (item.Method == methodInfo)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Notifies listeners that the given property has changed.
        /// </summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            string propertyName = LinqAnalyzer.ResolveMember(property).Name;

            // Empty or whitespace names are dropped, and the hook runs before bindings are
            // notified.
            if (!string.IsNullOrWhiteSpace(propertyName))
            {
                OnPropertyChanged(new PropertyName(propertyName));
                OnPropertyChanged(propertyName);
            }
        }

        protected virtual void OnPropertyChanged(PropertyName property) { }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
