/*
 * Plain record of one recently used parameter file, with no behavior or validation.
 */
namespace GalraVia.Models.Wpf.DataModels
{
    public class RecentParameterFile
    {
        public string Filename { get; set; }
        public string Moduletype { get; set; }
        public string FW { get; set; }
        public string FileLocation { get; set; }
    }
}
