/*
 * Groups a heading and a list of items into one block that can be switched on or off. Only the
 * two-argument constructor creates Items; the parameterless one leaves Items null and IsEnabled
 * false, and replacing Items later raises no notification.
 */
using System.Collections.ObjectModel;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels
{
    public class QuadrantTextBlockViewModel : Model
    {
        public QuadrantTextBlockViewModel() { }

        public QuadrantTextBlockViewModel(int id, string textTop)
        {
            Id = id;
            TextTop = textTop;
            Items = new ObservableCollection<QuadrantItemViewModel>();
        }

        public int Id { get; set; }

        private string _textTop;
        public string TextTop { get => _textTop; set => SetField(ref _textTop, value); }

        public ObservableCollection<QuadrantItemViewModel> Items { get; set; }

        private bool _enabled;
        public bool IsEnabled { get => _enabled; set => SetField(ref _enabled, value); }
    }
}
