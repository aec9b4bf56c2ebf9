namespace GalraVia.Entities
{
    /// <summary>
    /// Class to connect article and parameterset
    /// </summary>
    public class ArticleAllocation : BaseEntity
    {
        /// <summary>
        /// Links an article and a parameter set only by name strings, with no ids or navigation
        /// properties.
        /// </summary>
        public ArticleAllocation()
        {

        }

        /// <summary>
        /// Article name
        /// </summary>
        public string ArticleName { get; set; }

        /// <summary>
        /// Parameterset name
        /// </summary>
        public string ParameterSetName { get; set; }
    }
}
