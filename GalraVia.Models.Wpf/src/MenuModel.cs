using System.Collections.ObjectModel;
using GalraVia.Models.Wpf.Parameters;

namespace GalraVia.Models.Wpf
{
    /// <summary>
    /// One entry of the device page menu: either a list of groups, or a single group shown
    /// without a sub-menu.
    /// </summary>
    public class MenuModel
    {
        public string Name { get; set; }

        public ObservableCollection<ParameterGroupModel> ParameterGroups { get; set; }

        public ParameterGroupModel ParameterGroupWithoutGroup { get; set; }
    }
}
