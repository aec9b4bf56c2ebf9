using System.Collections.Generic;
using GalraVia.Entities;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Shared.ValueConverterSets;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public partial class ParameterFacade
    {
        /// <summary>
        /// Builds the file's parameter models from the catalogue definitions: each starts at its
        /// default and takes the value given for its name from the selected sections. Groups and the
        /// special rights are set afterwards. Values that come from a file or the device are also
        /// the loaded values, so they count as unchanged.
        /// </summary>
        private void FillParametersByDB(IUnitOfWork unitOfWork, ParameterFile parameterFile, IDictionary<string, string> parameters,
            IList<Parameter> parameterDefinitions, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad,
            bool isFilledFromSource, IParameterValueConverterSet parameterValueConverterSet)
        {
            ProgramMode programMode = stateMachine != null ? stateMachine.ProgramMode : ProgramMode.Standard;
            IDictionary<string, string> values = FilterParameters(parameterDefinitions, parameters ?? new Dictionary<string, string>(), dataToLoad);
            var models = new List<ParameterModel>();
            foreach (Parameter definition in parameterDefinitions)
            {
                ParameterModel model = _mappingEngine.Map<ParameterModel>(definition);
                // The base map only picks the editor kind; the kind's own map fills its members
                // (ranges, bits, scaling).
                if (_mappingEngine.ConfigurationProvider.FindTypeMapFor(typeof(Parameter), model.GetType()) != null)
                {
                    _mappingEngine.Map(definition, model, typeof(Parameter), model.GetType());
                }
                // A parameter with no value follows the current mode as well (its range and default by the mode).
                model.OnProgrammModeChanged(this, new ProgrammModeChangedEventArgs(programMode));
                model.SetDefaultValue(definition.DefaultValue, parameterValueConverterSet);
                if (values.ContainsKey(model.Name))
                {
                    model.Init(new KeyValuePair<string, string>(model.Name, values[model.Name]), parameterValueConverterSet, isFilledFromSource, programMode);
                    model.IsLoadedFromFile = true;
                }
                models.Add(model);
            }

            SetParameterGroups(models);
            CheckParameterRights(models);
            parameterFile.Parameters = models;
            parameterFile.FileDataParameter = values;
        }
    }
}
