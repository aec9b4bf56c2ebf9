using GalraVia.Models.Wpf.Terminalmode;

namespace GalraVia.Business.Wpf.Interfaces
{
    /// <summary>
    /// Screen facade of the terminal: the header values of the open parameter file.
    /// </summary>
    public interface ITerminalmodeFacade : IScreenFacade<TerminalmodeModel>
    {
    }
}
