/*
 * Typed wrapper over the untyped ParameterModel, which keeps the loaded, current and displayed
 * values as objects. Each getter returns default(T) when the stored object is null, and otherwise
 * passes it through ConvertToT. Each setter converts its input the same way before storing it.
 * Changing the current or displayed value also raises change notifications for HasDifferentValues
 * and DisplayedValue, so bindings refresh after the new value is stored.
 */
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System;
using System.Linq.Expressions;

namespace GalraVia.Models.Wpf.Parameters
{
    public abstract class ParameterModel<T> : ParameterModel
    {
        public new T LoadedValue
        {
            get => base.LoadedValue == null ? default(T) : GetLoadedValue();
            set => SetLoadedValue(value, true);
        }

        public new virtual T Value
        {
            get => base.Value == null ? default(T) : GetValue();
            set => SetValue(value, true);
        }

        protected virtual T GetLoadedValue()
        {
            return ConvertToT(base.LoadedValue);
        }

        protected virtual T GetValue()
        {
            return ConvertToT(base.Value);
        }

        /// <summary>
        /// The two notifications are raised only after the base has stored the converted value, so
        /// listeners read the new state.
        /// </summary>
        protected override void SetValue(object value, bool sendSaveChanged)
        {
            base.SetValue(ConvertToT(value), sendSaveChanged);
            OnPropertyChanged<bool>(() => HasDifferentValues);
            OnPropertyChanged<T>(() => DisplayedValue);
        }

        protected override void SetLoadedValue(object value, bool sendSaveChanged)
        {
            base.SetLoadedValue(ConvertToT(value), sendSaveChanged);
        }

        /// <summary>
        /// Only the setter raises its own notification; it does not raise HasDifferentValues,
        /// unlike DisplayedValue.
        /// </summary>
        public new virtual T DisplayedLoadedValue
        {
            get => base.DisplayedLoadedValue == null ? default(T) : ConvertToT(base.DisplayedLoadedValue);
            set
            {
                base.DisplayedLoadedValue = ConvertToT(value);
                OnPropertyChanged<T>(() => DisplayedLoadedValue);
            }
        }

        public new virtual T DisplayedValue
        {
            get => base.DisplayedValue == null ? default(T) : ConvertToT(base.DisplayedValue);
            set
            {
                base.DisplayedValue = ConvertToT(value);
                OnPropertyChanged<T>(() => DisplayedValue);
                OnPropertyChanged<bool>(() => HasDifferentValues);
            }
        }

        /// <summary>
        /// Class types are cast directly. NamedValue&lt;double&gt; is the exception: anything else
        /// becomes null instead of throwing. Value types, including Nullable&lt;X&gt;, go through
        /// Convert.ChangeType to the underlying type. For example, with T = int? and value "5", the
        /// target type is int and the result is 5; a null value gives default(T).
        /// </summary>
        protected virtual T ConvertToT(object value)
        {
            Type underlyingType;
            Type unconvertedType = typeof(T);

            if (unconvertedType.IsClass)
            {
                if (typeof(T) == typeof(NamedValue<double>))
                {
                    if (value is NamedValue<double>)
                    {
                        return (T)value;
                    }
                    else
                    {
                        return default(T);
                    }
                }
                // The cast throws InvalidCastException if value is not null and not a T.
                return (T)value;
            }

            // The Nullable<X> type is unwrapped to X because Convert.ChangeType cannot target a
            // Nullable type.
            underlyingType = Nullable.GetUnderlyingType(unconvertedType) ?? unconvertedType;
            return value == null ? default(T) : (T)Convert.ChangeType(value, underlyingType);
        }
    }
}
