/*
 * Generic contract for screen facades over a WpfModel type; initialising and refreshing both take
 * the current model, parameter file, program mode and state machine.
 */
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IScreenFacade<T> where T : WpfModel
    {
        T InitModel(T model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine);

        T Refresh(T model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine);
    }
}
