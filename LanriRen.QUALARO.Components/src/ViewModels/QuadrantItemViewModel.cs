/*
 * Holds one labelled value with an optional unit for display in a quadrant. The constructor writes
 * the backing fields directly, so no notification is raised there; later sets of Label, Value and
 * Unit go through the inherited SetField, while Id is a plain property that never notifies.
 */
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components.ViewModels
{
    public class QuadrantItemViewModel : Model
    {
        public QuadrantItemViewModel(int id, string label, string value, string unit = null)
        {
            Id = id;
            _label = label;
            _value = value;
            _unit = unit;
        }

        public int Id { get; set; }

        private string _label;
        public string Label { get => _label; set => SetField(ref _label, value); }

        private string _value;
        public string Value { get => _value; set => SetField(ref _value, value); }

        private string _unit;
        public string Unit { get => _unit; set => SetField(ref _unit, value); }
    }
}
