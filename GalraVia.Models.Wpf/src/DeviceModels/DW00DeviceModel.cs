/*
 * Holds the DW00DeviceModel button view models on top of the shared DeviceModel state (titles,
 * display flags, measurement points, inputs and outputs). Each button slot is a private field
 * behind a property whose setter stores the value and then calls OnPropertyChanged with a lambda
 * naming that property. Code that fills the model only has to assign the properties. Nothing here
 * creates the buttons, so every slot stays null until a caller sets it.
 */
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Adds eleven button slots to DeviceModel and no behaviour of its own; it uses the inherited
    /// constructor, which only creates the Inputs and Outputs collections.
    /// </summary>
    public class DW00DeviceModel : DeviceModel
    {
        #region Members
        /// <summary>
        /// Backing fields for the properties below. Write them only through their properties,
        /// because a direct field write skips the OnPropertyChanged call.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonAnalogSetPoint;
        private DeviceButtonViewModel _deviceButtonInternalSetPoint;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private DeviceButtonViewModel _deviceButtonDither;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonMagnetA;
        private DeviceButtonViewModel _deviceButtonMagnetB;
        #endregion

        #region Properties

        /// <summary>
        /// The setter has no equality check, so OnPropertyChanged runs on every assignment, even
        /// when the same instance or null is assigned again. Every button property in this class
        /// follows this pattern.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get { return _deviceButtonDigitalSetPoint; }
            set
            {
                _deviceButtonDigitalSetPoint = value;
                // The expression lambda names the property at compile time, so renaming the
                // property updates this call with it, unlike a string literal would.
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }

        public DeviceButtonViewModel DeviceButtonAnalogSetPoint
        {
            get { return _deviceButtonAnalogSetPoint; }
            set
            {
                _deviceButtonAnalogSetPoint = value;
                OnPropertyChanged(() => DeviceButtonAnalogSetPoint);
            }
        }
        public DeviceButtonViewModel DeviceButtonInternalSetPoint
        {
            get { return _deviceButtonInternalSetPoint; }
            set
            {
                _deviceButtonInternalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonInternalSetPoint);
            }
        }

        public DeviceButtonViewModel DeviceButtonOffset
        {
            get { return _deviceButtonOffset; }
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }

        public DeviceButtonViewModel DeviceButtonRamps
        {
            get { return _deviceButtonRamps; }
            set
            {
                _deviceButtonRamps = value;
                OnPropertyChanged(() => DeviceButtonRamps);
            }
        }

        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get { return _deviceButtonMinMax; }
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get { return _deviceButtonDemandValueGenerator; }
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }

        public DeviceButtonViewModel DeviceButtonDither
        {
            get { return _deviceButtonDither; }
            set
            {
                _deviceButtonDither = value;
                OnPropertyChanged(() => DeviceButtonDither);
            }
        }

        public DeviceButtonViewModel DeviceButtonLinearization
        {
            get { return _deviceButtonLinearization; }
            set
            {
                _deviceButtonLinearization = value;
                OnPropertyChanged(() => DeviceButtonLinearization);
            }
        }
        /// <summary>
        /// No setter here reads or changes another slot, so the buttons can be assigned in any
        /// order.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonMagnetA
        {
            get { return _deviceButtonMagnetA; }
            set
            {
                _deviceButtonMagnetA = value;
                OnPropertyChanged(() => DeviceButtonMagnetA);
            }
        }

        public DeviceButtonViewModel DeviceButtonMagnetB
        {
            get { return _deviceButtonMagnetB; }
            set
            {
                _deviceButtonMagnetB = value;
                OnPropertyChanged(() => DeviceButtonMagnetB);
            }
        }

        #endregion
    }
}
