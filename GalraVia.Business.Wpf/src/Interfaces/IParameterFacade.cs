/*
 * Declares how a parameter file's parameters are filled: from database definitions, found by
 * device code and firmware or by device id, or from values read online. It also covers overriding
 * defaults for a range parameter and exporting an xlsx report in a chosen language.
 */
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using System.Collections.Generic;
using System.IO;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IParameterFacade
    {
        /// <summary>
        /// Both overloads take string-keyed string values; this one identifies the device by code
        /// and firmware, the other by numeric id and an explicit value converter set.
        /// </summary>
        void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameter, string deviceCode, Firmware firmware, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad, bool isFilledFromFile);

        void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameters, long deviceId, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad, bool isFilledFromFile, IParameterValueConverterSet parameterValueConverterSet);

        void OverrideDefaultParameters(RangeStringParameterModel model, StateMachine stateMachine);

        /// <summary>
        /// dataToLoad defaults to null, so callers may omit the load settings here, unlike the two
        /// database overloads.
        /// </summary>
        void FillParametersOnline(IDictionary<string, string> dictionary, ParameterFile parameterFile, IParameterValueConverterSet parameterValueConverterSet, ProgramMode programMode, List<LoadParameterFileSettings> dataToLoad = null);

        void CreateXlsxReport(ParameterFile parameterFile, Language language, FileInfo savePath);
    }
}
