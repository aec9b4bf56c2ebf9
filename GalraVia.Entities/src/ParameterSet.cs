using System.Collections.Generic;

namespace GalraVia.Entities
{
    /// <summary>
    /// A named set of statements for the device, linked to firmware types and articles through join
    /// rows. CheckSum is only stored as a string, and this class neither computes nor checks it.
    /// </summary>
    public class ParameterSet : BaseEntity
    {
        public ParameterSet()
        {
            // All three collections start empty. The order of the statements comes from each
            // statement's Order, not from the set.
            Statements = new HashSet<ParameterSetStatement>();
            // ElectronicTypes and Articles hold join rows, so both the ids and the navigation
            // properties on a row must match.
            ElectronicTypes = new HashSet<ElectronicTypeParameterSet>();
            Articles = new HashSet<ParameterSetArticle>();
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The file also describes a default value, used for calculation of electronic mechanic parameter.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// The hash code of the parameter set.
        /// </summary>
        public string CheckSum { get; set; }

        /// <summary>
        /// The firmware specific command phrase.
        /// </summary>
        public string CommandPhrase { get; set; }

        /// <summary>
        /// The translation de.
        /// </summary>
        public string TranslationDE { get; set; }

        /// <summary>
        /// The translation en.
        /// </summary>
        public string TranslationEN { get; set; }

        /// <summary>
        /// The translation fr.
        /// </summary>
        public string TranslationFR { get; set; }

        /// <summary>
        /// The translation es.
        /// </summary>
        public string TranslationES { get; set; }

        /// <summary>
        /// The translation it.
        /// </summary>
        public string TranslationIT { get; set; }

        /// <summary>
        /// The navigation property together with ParameterSet_Id.
        /// </summary>
        public virtual ICollection<ParameterSetStatement> Statements { get; set; }

        /// <summary>
        /// The many to many navigation property together with parameter sets
        /// </summary>
        public virtual ICollection<ElectronicTypeParameterSet> ElectronicTypes { get; set; }

        /// <summary>
        /// All articles for parameterset
        /// </summary>
        public virtual ICollection<ParameterSetArticle> Articles { get; set; }
    }
}
