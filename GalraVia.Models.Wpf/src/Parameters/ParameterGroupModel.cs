using System.Collections.ObjectModel;
using System.ComponentModel;
using GalraVia.Shared.Enums;

namespace GalraVia.Models.Wpf.Parameters
{
    /// <summary>
    /// A parameter group as shown in the device page menu: its parameters, the parameters of its
    /// control, and its sub-groups. The collections exist from the start.
    /// </summary>
    public class ParameterGroupModel : BaseParameterGroupModel, INotifyPropertyChanged
    {
        private bool _isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public ControlType ControlType { get; set; }

        public bool IsDeviceModelGroup { get; set; }

        /// <summary>
        /// Hides the group whatever the rights of its parameters.
        /// </summary>
        public bool OverrideHidden { get; set; }

        /// <summary>
        /// Marks the group open in the menu.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }

        public ObservableCollection<ParameterModel> Parameters { get; set; } = new ObservableCollection<ParameterModel>();

        public ObservableCollection<ParameterModel> ControlParameters { get; set; } = new ObservableCollection<ParameterModel>();

        public ObservableCollection<ParameterGroupModel> ParameterGroups { get; set; } = new ObservableCollection<ParameterGroupModel>();
    }
}
