using System.Collections.Generic;

namespace GalraVia.Entities
{
    public class Construction : BaseEntity
    {
        public Construction()
        {
            // Empty set so articles can be added at once; Article.Construction is the other end of
            // this link.
            Articles = new HashSet<Article>();
        }

        /// <summary>
        /// The name of the construction
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The comment of the construction
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// All articles for this construction
        /// </summary>
        public virtual ICollection<Article> Articles { get; set; }
    }
}
