using System.Windows;
using System.Windows.Input;

namespace LanriRen.QUALARO.Components.ViewModels
{
    /// <summary>
    /// View model of a <see cref="ParameterButton"/>. It starts white; callers set
    /// <see cref="DeviceButtonMode.Active"/> for the active ones.
    /// </summary>
    public class ParameterButtonViewModel : DeviceButtonViewModel
    {
        public ParameterButtonViewModel(string text, string path, Thickness padding, ICommand command)
            : base(text, DeviceButtonMode.White, path, padding, command)
        {
        }
    }
}
