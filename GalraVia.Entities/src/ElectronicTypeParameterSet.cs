namespace GalraVia.Entities
{
    /// <summary>
    /// The many to many mapping class between Electronic Type and Parameter Set table.
    /// </summary>
    public class ElectronicTypeParameterSet
    {
        /// <summary>
        /// The electronic type id.
        /// </summary>
        public long ElectronicType_Id { get; set; }

        /// <summary>
        /// The parameter set id.
        /// </summary>
        public long ParameterSet_Id { get; set; }

        // Navigation Properties

        /// <summary>
        /// The navigation property together with ParameterSet_Id.
        /// </summary>
        public virtual ElectronicType ElectronicType { get; set; }

        /// <summary>
        /// The navigation property together with ElectronicType_Id.
        /// </summary>
        public virtual ParameterSet ParameterSet { get; set; }
    }
}
