/*
 * Observable entry that pairs a value with a label and carries access rights for each program
 * mode; it is used as a selectable option. Each property setter raises a change notification.
 * Clone fills a new instance through Copy, which subclasses reuse to copy these shared fields
 * before their own. Equality looks only at the wrapped value and ignores name, texts and rights.
 */
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Parameters
{
    public class NamedValue<T> : WpfModel, System.ICloneable, System.IEquatable<NamedValue<T>>
    {
        protected T _value;
        protected string _name;
        protected string _additionalText;
        protected string _changeMessage;
        /// <summary>
        /// Access level for each program mode; range models filter entries by comparing these
        /// against ReadOnly.
        /// </summary>
        private GalraViaRightsEnum _galraViaExpert;
        private GalraViaRightsEnum _galraViaUser;
        private GalraViaRightsEnum _galraViaService;
        private GalraViaRightsEnum _galraViaDeveloper;

        public T Value
        {
            get => _value;
            set
            {
                _value = value;
                OnPropertyChanged(() => Value);
            }
        }
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged(() => Name);
            }
        }

        public string AdditionalText
        {
            get => _additionalText;
            set
            {
                _additionalText = value;
                OnPropertyChanged(() => AdditionalText);
            }
        }

        public string ChangeMessage
        {
            get => _changeMessage;
            set
            {
                _changeMessage = value;
                OnPropertyChanged(() => ChangeMessage);
            }
        }

        public GalraViaRightsEnum GalraViaExpert
        {
            get => _galraViaExpert;
            set
            {
                _galraViaExpert = value;
                OnPropertyChanged(() => GalraViaExpert);
            }
        }
        public GalraViaRightsEnum GalraViaUser
        {
            get => _galraViaUser;
            set
            {
                _galraViaUser = value;
                OnPropertyChanged(() => GalraViaUser);
            }
        }
        public GalraViaRightsEnum GalraViaService
        {
            get => _galraViaService;
            set
            {
                _galraViaService = value;
                OnPropertyChanged(() => GalraViaService);
            }
        }
        public GalraViaRightsEnum GalraViaDeveloper
        {
            get => _galraViaDeveloper;
            set
            {
                _galraViaDeveloper = value;
                OnPropertyChanged(() => GalraViaDeveloper);
            }
        }

        public string GetReducedDisplayedValue()
        {
            // Keeps the name up to the first '(' and then up to the first '['. For example, "Speed
            // (m/s) [1]" gives "Speed " with its trailing space kept. A null name falls back to
            // Value.ToString(), which needs a non-null Value.
            var reducedDisplayValue = Name?.Split('(')[0].Split('[')[0];
            if (reducedDisplayValue == null)
                reducedDisplayValue = Value.ToString();

            return reducedDisplayValue;
        }

        /// <summary>
        /// Virtual so that subclasses can create their own type and pass it to Copy.
        /// </summary>
        public virtual System.Object Clone()
        {
            var model = new NamedValue<T>();
            return Copy(model);
        }

        /// <summary>
        /// Writes the backing fields directly, so the target raises no notifications; Value is
        /// copied by plain assignment.
        /// </summary>
        protected NamedValue<T> Copy(NamedValue<T> model)
        {
            model._value = _value;
            model._name = _name;
            model._galraViaExpert = _galraViaExpert;
            model._galraViaUser = _galraViaUser;
            model._galraViaService = _galraViaService;
            model._galraViaDeveloper = _galraViaDeveloper;
            model._changeMessage = _changeMessage;
            model._additionalText = _additionalText;
            return model;
        }

        public override string ToString()
        {
            // Null when no name is set.
            return this.Name;
        }

        /// <summary>
        /// Matches on Value alone and does not check the runtime type. A null Value never equals
        /// anything, not even another null Value. other must be non-null whenever Value is set.
        /// </summary>
        public bool Equals(NamedValue<T> other)
        {
            if (Value != null)
            {
                if (Value.Equals(other.Value))
                {
                    return true;
                }

            }
            return false;
        }

        public override bool Equals(object other)
        {
            // Requires exactly the same runtime type, so through this overload a base entry never
            // equals a subclass instance, unlike the typed Equals.
            if (other is null || other.GetType() != GetType())
                return false;

            if (Value != null)
            {
                if (Value.Equals(((NamedValue<T>)other).Value))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
