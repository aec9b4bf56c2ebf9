namespace GalraVia.Entities
{
    /// <summary>
    /// The parameter customer area entity class.
    /// </summary>
    public  class ParameterCustomerArea : BaseEntity
    {
        /// <summary>
        /// The navigation property together with customerArea_Id.
        /// </summary>
        public virtual Parameter Parameter { get; set; }

        /// <summary>
        /// The parameterId.
        /// </summary>
        public virtual long ParameterId { get; set; }

        /// <summary>
        /// The navigation property together with parameter_Id.
        /// </summary>
        public virtual CustomerArea CustomerArea { get; set; }

        /// <summary>
        /// The customerAreaId.
        /// </summary>
        public virtual long CustomerAreaId { get; set; }
    }
}
