using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LanriRen.QUALARO.Components.Models
{
    /// <summary>
    /// Base of the view models of this library: property change notification.
    /// </summary>
    public abstract class Model : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Stores the value and notifies the change. An equal value is not stored and raises
        /// nothing; the result tells whether the field changed.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            NotifyPropertyChanged(propertyName);

            return true;
        }
    }
}
