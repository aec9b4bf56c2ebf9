/*
 * Keeps the device button view models for a device model in which several functions have separate
 * A and B buttons, alongside single buttons for other functions. Each property writes its private
 * field and then calls the inherited OnPropertyChanged with a lambda naming itself, on every
 * assignment. The class holds no measurement points, computes nothing and ties no property to
 * another. Other code must create and assign each button and may do so in any order.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    public class PCD00DeviceModel : DeviceModel
    {
        /// <summary>
        /// All fields start at their default value, and a property read before assignment returns
        /// that default. Only the setters write the fields, so each change passes through a
        /// notification.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonAnalogSetPointA;
        private DeviceButtonViewModel _deviceButtonAnalogSetPointB;
        private DeviceButtonViewModel _deviceButtonInternalSetPoint;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonRampsA;
        private DeviceButtonViewModel _deviceButtonRampsB;
        private DeviceButtonViewModel _deviceButtonMinMaxA;
        private DeviceButtonViewModel _deviceButtonMinMaxB;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        /// <summary>
        /// Fields are declared with B before A here, unlike the properties. Each property reaches
        /// its field by name, so declaration order has no effect.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDitherB;
        private DeviceButtonViewModel _deviceButtonDitherA;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonMagnetA;
        private DeviceButtonViewModel _deviceButtonMagnetB;

        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get => _deviceButtonDigitalSetPoint;
            set
            {
                _deviceButtonDigitalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }
        /// <summary>
        /// The A and B variants are separate properties with separate fields. Assigning
        /// DeviceButtonAnalogSetPointA notifies only for that name, and B keeps its default until
        /// it is assigned too.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonAnalogSetPointA
        {
            get => _deviceButtonAnalogSetPointA;
            set
            {
                _deviceButtonAnalogSetPointA = value;
                // The setter has no equality check and no null guard. Assigning the same object
                // again, or null, still stores the value and raises a notification.
                OnPropertyChanged(() => DeviceButtonAnalogSetPointA);
            }
        }
        public DeviceButtonViewModel DeviceButtonAnalogSetPointB
        {
            get => _deviceButtonAnalogSetPointB;
            set
            {
                _deviceButtonAnalogSetPointB = value;
                OnPropertyChanged(() => DeviceButtonAnalogSetPointB);
            }
        }
        public DeviceButtonViewModel DeviceButtonInternalSetPoint
        {
            get => _deviceButtonInternalSetPoint;
            set
            {
                _deviceButtonInternalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonInternalSetPoint);
            }
        }
        public DeviceButtonViewModel DeviceButtonOffset
        {
            get => _deviceButtonOffset;
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }
        public DeviceButtonViewModel DeviceButtonRampsA
        {
            get => _deviceButtonRampsA;
            set
            {
                _deviceButtonRampsA = value;
                OnPropertyChanged(() => DeviceButtonRampsA);
            }
        }
        public DeviceButtonViewModel DeviceButtonRampsB
        {
            get => _deviceButtonRampsB;
            set
            {
                _deviceButtonRampsB = value;
                OnPropertyChanged(() => DeviceButtonRampsB);
            }
        }
        public DeviceButtonViewModel DeviceButtonMinMaxA
        {
            get => _deviceButtonMinMaxA;
            set
            {
                _deviceButtonMinMaxA = value;
                OnPropertyChanged(() => DeviceButtonMinMaxA);
            }
        }
        public DeviceButtonViewModel DeviceButtonMinMaxB
        {
            get => _deviceButtonMinMaxB;
            set
            {
                _deviceButtonMinMaxB = value;
                OnPropertyChanged(() => DeviceButtonMinMaxB);
            }
        }
        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get => _deviceButtonDemandValueGenerator;
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }
        /// <summary>
        /// The lambda must name this property itself. If this block were copied and left pointing
        /// at DeviceButtonDitherB, the wrong name would be announced and bindings to
        /// DeviceButtonDitherA would not refresh.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDitherA
        {
            get => _deviceButtonDitherA;
            set
            {
                _deviceButtonDitherA = value;
                OnPropertyChanged(() => DeviceButtonDitherA);
            }
        }
        public DeviceButtonViewModel DeviceButtonDitherB
        {
            get => _deviceButtonDitherB;
            set
            {
                _deviceButtonDitherB = value;
                OnPropertyChanged(() => DeviceButtonDitherB);
            }
        }
        public DeviceButtonViewModel DeviceButtonLinearization
        {
            get => _deviceButtonLinearization;
            set
            {
                _deviceButtonLinearization = value;
                OnPropertyChanged(() => DeviceButtonLinearization);
            }
        }
        /// <summary>
        /// The magnet pair follows the same rule as the other A/B pairs: each side has its own
        /// field and notification, and setting one does not touch the other.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonMagnetA
        {
            get => _deviceButtonMagnetA;
            set
            {
                _deviceButtonMagnetA = value;
                OnPropertyChanged(() => DeviceButtonMagnetA);
            }
        }
        public DeviceButtonViewModel DeviceButtonMagnetB
        {
            get => _deviceButtonMagnetB;
            set
            {
                _deviceButtonMagnetB = value;
                // Because this call comes after the field write, a listener that reads the
                // property during the notification already sees the new value.
                OnPropertyChanged(() => DeviceButtonMagnetB);
            }
        }
    }
}
