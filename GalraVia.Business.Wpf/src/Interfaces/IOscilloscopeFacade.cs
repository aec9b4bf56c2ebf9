using GalraVia.Models.Wpf.Oscilloscope;

namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Screen facade of the simple oscilloscope: measurement points of the open parameter file.
    /// </summary>
    public interface IOscilloscopeFacade : IScreenFacade<OscilloscopeModel>
    {
    }
}
