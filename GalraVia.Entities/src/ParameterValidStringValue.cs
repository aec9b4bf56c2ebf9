using System.Collections.Generic;

namespace GalraVia.Entities
{
    /// <summary>
    /// The parameter valid string value entity class (Derived from the base parameter valid value class with string).
    /// </summary>
    public class ParameterValidStringValue : BaseParameterValidValue<string>
    {
        /// <summary>
        /// Text allowed value of a parameter. ParameterDefaults points back from the defaults that
        /// use this value, and the AdditionalText fields are meant for the DataManager only.
        /// </summary>
        public ParameterValidStringValue()
        {
            // Starts empty so defaults can be added at once.
            ParameterDefaults = new HashSet<ParameterDefault>();
        }

        /// <summary>
        /// The navigation property together with ParameterValidStringValue_Id.
        /// </summary>
        public virtual ICollection<ParameterDefault> ParameterDefaults { get; set; }

        /// <summary>
        /// The additional text de. Only for the DataManager.
        /// </summary>
        public string AdditionalTextDE { get; set; }

        /// <summary>
        /// The additional text en. Only for the DataManager.
        /// </summary>
        public string AdditionalTextEN { get; set; }

        /// <summary>
        /// The additional text fr. Only for the DataManager.
        /// </summary>
        public string AdditionalTextFR { get; set; }

        /// <summary>
        /// The additional text es. Only for the DataManager.
        /// </summary>
        public string AdditionalTextES { get; set; }

        /// <summary>
        /// The additional text it. Only for the DataManager.
        /// </summary>
        public string AdditionalTextIT { get; set; }
    }
}
