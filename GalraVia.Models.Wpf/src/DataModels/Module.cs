using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;

namespace GalraVia.Models.Wpf.DataModels
{
    /// <summary>
    /// The module type of a parameter file.
    /// </summary>
    public class Module
    {
        public ModuleType? ModuleType { get; set; }

        /// <summary>
        /// Display name of the module type; null when no type is set.
        /// </summary>
        public string ModuleName => ModuleType.ToCorrectedString();
    }
}
