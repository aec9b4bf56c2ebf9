using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Wpf.Internal;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// The oscilloscope tab of the device page: the recording settings and traces that the state
    /// machine keeps for the connected device (the device page saves them as CSV).
    /// </summary>
    public class IOLinkOscilloscopeSettings : ScreenViewModel<OscilloscopeSettingsModel>
    {
        public override void Initialize()
        {
            ResetModel(StateMachine.GetScreenModel<OscilloscopeSettingsModel>());
        }
    }
}
