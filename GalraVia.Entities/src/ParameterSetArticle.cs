namespace GalraVia.Entities
{
    /// <summary>
    /// Class to model the many to many relationship
    /// </summary>
    public class ParameterSetArticle
    {
        /// <summary>
        /// Parameterset id
        /// </summary>
        public long ParameterSet_Id { get; set; }

        /// <summary>
        /// Article id
        /// </summary>
        public long Article_Id { get; set; }

        //Navigation Properties
        public virtual ParameterSet ParameterSet { get; set; }

        /// <summary>
        /// Join row with no key of its own; ParameterSet_Id and Article_Id must match the two
        /// navigation properties.
        /// </summary>
        public virtual Article Article { get; set; }
    }
}
