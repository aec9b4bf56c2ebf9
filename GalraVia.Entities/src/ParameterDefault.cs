namespace GalraVia.Entities
{
    /// <summary>
    /// The entity for the parameter defaults.
    /// </summary>
    public class ParameterDefault : BaseEntity
    {
        /// <summary>
        /// The parameter id.
        /// </summary>
        public long ParameterId { get; set; }

        /// <summary>
        /// The ParameterValidStrigValueId of the parameter default.
        /// </summary>
        public long ParameterValidStringValueId { get; set; }

        /// <summary>
        /// The associated parameter valid string value. Navigation Property
        /// </summary>
        public virtual ParameterValidStringValue ParameterValidStringValue { get; set; }

        /// <summary>
        /// The associated parameter. Navigation Property.
        /// </summary>
        public virtual Parameter Parameter { get; set; }

        /// <summary>
        /// Is this string value the Default value.
        /// </summary>
        public bool IsSetDefault { get; set; }

        /// <summary>
        /// The default value associated with the parameter valid string value.
        /// </summary>
        public long DefaultValue { get; set; }
    }
}
