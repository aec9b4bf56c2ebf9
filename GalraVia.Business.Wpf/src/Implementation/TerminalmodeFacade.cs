/*
 * Copies the device code, module type, A2 parameter value and firmware from the open parameter
 * file into the terminal-mode model. InitModel and Refresh run the same copy through
 * SetDataFromParameterFile and return the model they were given.
 */
namespace GalraVia.Business.Wpf.Implementation
{
    using System.Linq;

    using AutoMapper;

    using LanriRen.QUALARO.Data;

    using global::GalraVia.Business.Wpf.Interfaces;
    using global::GalraVia.Models.Wpf;
    using global::GalraVia.Models.Wpf.Terminalmode;
    using global::GalraVia.Shared.Enums;
    using global::GalraVia.Shared.Tools;

    public class TerminalmodeFacade : AbstractBusinessFacade, ITerminalmodeFacade
    {
        public TerminalmodeFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine)
            : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
        }

        public TerminalmodeModel InitModel(TerminalmodeModel model, global::GalraVia.Models.Wpf.DataModels.ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = this.SetDataFromParameterFile(model, parameterFile);

            return model;
        }

        public TerminalmodeModel Refresh(TerminalmodeModel model, global::GalraVia.Models.Wpf.DataModels.ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = this.SetDataFromParameterFile(model, parameterFile);

            return model;
        }

        /// <summary>
        /// A null parameterFile leaves the model untouched. Without a Module, ModuleType is cleared
        /// but A2Value keeps its previous value. DeviceCode and Firmware are copied in either case.
        /// </summary>
        private TerminalmodeModel SetDataFromParameterFile(TerminalmodeModel model, global::GalraVia.Models.Wpf.DataModels.ParameterFile parameterFile)
        {
            if (parameterFile != null)
            {
                model.DeviceCode = parameterFile.DeviceCode;
                if (parameterFile.Module != null)
                {
                    model.ModuleType = parameterFile.Module.ModuleType;
                    // A2Value is null when no parameter is named A2. Otherwise it is that
                    // parameter's DataValue converted by ToNullableInt.
                    model.A2Value = parameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.DataValue.ToNullableInt();
                }
                else
                {
                    model.ModuleType = null;
                }

                model.Firmware = parameterFile.Firmware;
            }

            return model;
        }
    }
}
