/*
 * Entry describing a recently used parameter file: its name, module type, firmware and location.
 */
namespace GalraVia.Entities.FileSystem
{
    public class RecentParameterFileDataModel
    {
        public string Filename { get; set; }
        public string Moduletype { get; set; }
        public string FW { get; set; }
        public string FileLocation { get; set; }
    }
}
