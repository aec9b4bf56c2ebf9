using GalraVia.Models.Wpf.DataModels;
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DevicePages
{
    /// <summary>
    /// The error reactions of a device as edited on the error reaction page.
    /// </summary>
    public class ErrorReactionModel : WpfModel
    {
        private ObservableCollection<ErrorReactionEntry> _errorReactions = new ObservableCollection<ErrorReactionEntry>();

        public ObservableCollection<ErrorReactionEntry> ErrorReactions
        {
            get => _errorReactions;
            set
            {
                _errorReactions = value;
                OnPropertyChanged(() => ErrorReactions);
            }
        }
    }
}
