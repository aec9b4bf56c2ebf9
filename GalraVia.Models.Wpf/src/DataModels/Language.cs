namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// Contains the data for a specific language
    /// </summary>
    public class Language
    {
        /// <summary>
        /// Culture info for this Language
        /// </summary>
        public System.Globalization.CultureInfo Culture { get; set; }
        /// <summary>
        /// Readable name for this language
        /// </summary>
        public string Name { get; set; }
    }
}
