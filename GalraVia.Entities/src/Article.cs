using System.Collections.Generic;

namespace GalraVia.Entities
{
    /// <summary>
    /// A named article under a construction; its links to parameter sets are join rows, not sets
    /// directly.
    /// </summary>
    public class Article : BaseEntity
    {
        public Article()
        {
            // Starts empty so parameter set links can be added without a null check.
            ParameterSets = new HashSet<ParameterSetArticle>();
        }

        /// <summary>
        /// The name of the article
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Navigation property for all ParameterSetArticle Objects
        /// </summary>
        public virtual ICollection<ParameterSetArticle> ParameterSets { get; set; }

        /// <summary>
        /// Navigation property for the construction
        /// </summary>
        public virtual Construction Construction { get; set; }
    }
}
