/*
 * Fetches parameter definitions for a device and applies them to a parameter file and its
 * ParameterModel instances, or writes them into an Excel report. Each public entry point opens its
 * own read-committed unit of work from the base class's _unitOfWorkFactory. Definitions are found
 * by device code and firmware version, by an IO-Link file's device id and vendor id, or by device
 * id, always through ParameterService. The FillParametersByDB overloads pass the definitions and
 * the open unit of work on to a FillParametersByDB overload that takes the unit of work. The
 * private helpers filter incoming name-to-text dictionaries by the file sections chosen in
 * dataToLoad, rebuild group member lists, and set role permissions from the values of a few named
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Data.ExcelReports;
using GalraVia.Entities;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public partial class ParameterFacade : AbstractBusinessFacade, IParameterFacade
    {
        /// <summary>
        /// Used for every definition lookup in this facade, including the single-parameter read in
        /// OverrideDefaultParameters.
        /// </summary>
        private ParameterService _parameterService;
        /// <summary>
        /// Used only by CreateXlsxReport, which hands it the definitions together with the file's
        /// loaded values.
        /// </summary>
        private ExcelParameterReport _excelParameterReportService;

        /// <summary>
        /// The unit-of-work factory, service context and mapper go to the base class, which exposes
        /// the factory as _unitOfWorkFactory.
        /// </summary>
        public ParameterFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext,
            IMapper mappingEngine, ParameterService parameterService, ExcelParameterReport excelParameterReportService)
            : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _parameterService = parameterService;
            _excelParameterReportService = excelParameterReportService;
        }
        /// <summary>
        /// Writes nothing at all when the file has no DeviceCode or no Firmware. The report gets
        /// the database definitions plus a name-to-LoadedValue map built from the file, and is
        /// written in language.Culture to savePath.
        /// </summary>
        public void CreateXlsxReport(ParameterFile parameterFile, Language language, FileInfo savePath)
        {
            // The Firmware check applies to IO-Link files as well, even though their lookup below
            // uses only the device id and vendor id.
            if (parameterFile.DeviceCode != null && parameterFile.Firmware != null)
            {
                IList<Parameter> parameters;
                IDictionary<string, object> parameterDictionary;
                using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
                {
                    // The report reads its definitions through the GalraVia-specific query by device
                    // code and firmware version, not by device ID; for an IO-Link file by its device
                    // id and vendor id, the catalogue's code and version of IO-Link types.
                    parameters = parameterFile.IsIOLinkDevice
                        ? _parameterService.GetParametersByDeviceCodeAndFirmwareForGalraVia(unitOfWork, parameterFile.DeviceId.ToString(), parameterFile.VendorId.ToString())
                        : _parameterService.GetParametersByDeviceCodeAndFirmwareForGalraVia(unitOfWork,
                            parameterFile.DeviceCode, parameterFile.Firmware.Version.ToString());
                    // Dictionary.Add throws ArgumentException if two parameters in the file share
                    // a Name, and ArgumentNullException for a null Name, so file parameter names
                    // must be unique and non-null.
                    parameterDictionary = new Dictionary<string, object>();
                    foreach (var parameter in parameterFile.Parameters)
                    {
                        parameterDictionary.Add(parameter.Name, parameter.LoadedValue);
                    }
                    // SaveReport runs inside the using block, so the unit of work stays open until
                    // the report has been written. DeviceCode is passed for IO-Link files too.
                    _excelParameterReportService.SaveReport(parameterFile.DeviceCode, parameters, parameterDictionary,
                        language.Culture, savePath);
                }
            }
        }

        /// <summary>
        /// This overload tolerates a null firmware or version. In that case null is passed as the
        /// firmware string to the service. An IO-Link file's type is found by its device id and
        /// vendor id instead, as its module type is when the file is read.
        /// </summary>
        public void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameters,
            string deviceCode, Firmware firmware, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad,
            bool isFilledFromDevice)
        {
            // The unit of work lives for both the definition lookup and the inner fill, so the
            // inner fill can use the same connection and isolation level.
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // For an IO-Link file the deviceCode and firmware arguments are ignored
                // completely.
                IList<Parameter> parameterDefinitions = parameterFile.IsIOLinkDevice
                    ? _parameterService.GetParametersByDeviceCodeAndFirmware(unitOfWork, parameterFile.DeviceId.ToString(), parameterFile.VendorId.ToString())
                    : _parameterService.GetParametersByDeviceCodeAndFirmware(unitOfWork, deviceCode,
                        firmware?.Version?.ToString());
                // The converter set is fixed to a new serial set here, unlike the device-id
                // overload, whose caller supplies the set.
                FillParametersByDB(unitOfWork, parameterFile, parameters, parameterDefinitions, stateMachine, dataToLoad,
                    isFilledFromDevice, new SerialParameterValueConverterSet());
            }
        }

        /// <summary>
        /// Takes the firmware as a ready string and has no IO-Link branch, so the lookup always
        /// uses deviceCode and firmware exactly as given. Its bool goes to the inner fill in the
        /// same slot as isFilledFromDevice in the other overloads.
        /// </summary>
        public void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameters,
            string deviceCode, string firmware, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad,
            bool isFilledFromFile)
        {
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                IList<Parameter> parameterDefinitions =
                    _parameterService.GetParametersByDeviceCodeAndFirmware(unitOfWork, deviceCode, firmware);
                FillParametersByDB(unitOfWork, parameterFile, parameters, parameterDefinitions, stateMachine,
                    dataToLoad, isFilledFromFile, new SerialParameterValueConverterSet());
            }
        }

        /// <summary>
        /// Applies the defaults linked to a chosen string value. Both conditions must hold:
        /// model.Value.Value is one of the parameter's valid string values, and the loaded file has
        /// a parameter with the same ID whose HasDifferentValues is true. Otherwise nothing
        /// changes.
        /// </summary>
        public void OverrideDefaultParameters(RangeStringParameterModel model, StateMachine stateMachine)
        {
            using (IUnitOfWork uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // The definition is read from the database each time, so its valid values and
                // defaults reflect what is stored now, not what was in the loaded file.
                Parameter getAlarmSettings = _parameterService.GetById(uow, model.ID);
                if (getAlarmSettings.ParameterValidStringValues.Any(x =>
                        x.Value == model.Value.Value) && stateMachine.ParameterFile.Parameters.Any(x =>
                        x.ID == model.ID && x.HasDifferentValues))
                {
                    // First cannot throw here, because the Any check above used the same
                    // predicate. When several valid values share that text, only the first one's
                    // defaults are used, and of those only the ones with IsSetDefault.
                    IEnumerable<ParameterDefault> parameterDefaults =
                        getAlarmSettings.ParameterValidStringValues.Where(x => x.Value == model.Value.Value).First()
                            .ParameterDefaults.Where(x => x.IsSetDefault);
                    foreach (ParameterDefault parameterDefault in parameterDefaults)
                    {
                        // FirstOrDefault returns null when a default refers to a parameter
                        // missing from the loaded file; that default is skipped.
                        ParameterModel tmpParameter = stateMachine.ParameterFile.Parameters
                            .Select(x => x)
                            .FirstOrDefault(x => x.ID == parameterDefault.ParameterId);
                        if (tmpParameter == null)
                        {
                            continue;
                        }
                        // Init gets the default rendered through ToString and the converter set
                        // currently held by CommunicationFacadeSwitcher. It does not get a fresh
                        // serial set like the file-loading paths.
                        tmpParameter.Init(
                            new KeyValuePair<string, string>(tmpParameter.Name,
                                parameterDefault.DefaultValue.ToString()),
                            CommunicationFacadeSwitcher.ParameterValueConverterSet, false, stateMachine.ProgramMode);
                        // Copied after Init, so the value just applied also becomes the module
                        // default for that parameter.
                        tmpParameter.ModuleDefaultValue = tmpParameter.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Marks each parameter in the file as loaded or not loaded from the incoming name-to-text
        /// dictionary, after that dictionary has been cut down to the chosen sections.
        /// </summary>
        public void FillParametersOnline(IDictionary<string, string> dictionary, ParameterFile parameterFile,
            IParameterValueConverterSet parameterValueConverterSet, ProgramMode programMode,
            List<LoadParameterFileSettings> dataToLoad)
        {
            // parameterFile.Parameters holds ParameterModel items, so the model-flag overload of
            // FilterParameters is used. With a null dataToLoad it returns the incoming dictionary
            // itself, and FileDataParameter then refers to the caller's instance.
            parameterFile.FileDataParameter = FilterParameters(parameterFile.Parameters, dictionary, dataToLoad);
            // From here on, only the filtered entries count. A parameter present in the file but
            // outside every selected section is therefore marked not loaded.
            dictionary = parameterFile.FileDataParameter;
            foreach (ParameterModel parameter in parameterFile.Parameters)
            {
                if (dictionary.ContainsKey(parameter.Name))
                {
                    // The key is known to exist at this point, so the pair is always found. This
                    // is a linear scan by ordinal string Equals over the dictionary.
                    KeyValuePair<string, string> existingLogEntryDictionaryValue =
                        dictionary.FirstOrDefault(x => x.Key.Equals(parameter.Name));
                    // A file's text is always in the serial format, whatever device is connected,
                    // so a fresh serial converter set reads it, as the offline fill does.
                    parameter.Init(existingLogEntryDictionaryValue, new SerialParameterValueConverterSet(), false,
                        programMode);
                    // Error is reset only for parameters that were loaded. Others keep whatever
                    // Error they already had and just get IsLoadedFromFile cleared.
                    parameter.IsLoadedFromFile = true;
                    parameter.Error = 0;
                }
                else
                {
                    parameter.IsLoadedFromFile = false;
                }
            }
        }

        /// <summary>
        /// For every parameter that has a group, the group's member list is rebuilt from all
        /// parameters with the same group ID. A group shared by n parameters is therefore rebuilt n
        /// times with the same result.
        /// </summary>
        private void SetParameterGroups(IList<ParameterModel> parameters)
        {
            foreach (ParameterModel parameter in parameters)
            {
                if (parameter.ParameterGroup != null)
                {
                    // The clearing happens before refilling, so repeated rebuilds of the same
                    // group never add a member twice.
                    parameter.ParameterGroup.Parameters.Clear();
                    parameter.ParameterGroup.ControlParameters.Clear();
                    // Matching is by group ID, not by reference. When parameters hold different
                    // group objects with the same ID, each object receives the full member list,
                    // in the order of the input list.
                    foreach (ParameterModel parameterModel in parameters.Where(x =>
                                 x.ParameterGroup?.ID == parameter.ParameterGroup.ID))
                    {
                        parameter.ParameterGroup.Parameters.Add(parameterModel);
                    }

                    AddControlParameters(parameter.ParameterGroup, parameters);
                }
            }
        }

        /// <summary>
        /// This overload selects by database flags on Parameter, while the ParameterModel overload
        /// below selects by model flags. The two use different properties for the settings and
        /// production sections (GalraViaSaveFile versus SaveToFile, GalraViaSaveProductionFile versus
        /// SaveToProductionFile). Keep them in step when a section is added.
        /// </summary>
        private IDictionary<string, string> FilterParameters(IList<Parameter> existingParameters,
            IDictionary<string, string> loadingParameters, List<LoadParameterFileSettings> dataToLoad)
        {
            // dataToLoad decides which sections are copied. Example: with only Ident selected,
            // loading {A:1, B:2} and A and D flagged GalraViaSaveIdentFile, the result is {A:1}. D
            // is skipped because it is not in the loaded data, and B is dropped.
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            // A null selection returns the input dictionary itself rather than a copy. A non-null
            // but empty selection, or one with nothing IsSelected, returns an empty dictionary
            // instead.
            if (dataToLoad == null)
            {
                return loadingParameters;
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.GalraViaSettings, dataToLoad))
            {
                List<string> galraViaSettingsParameterNames = existingParameters
                    .Where(x => x.GalraViaSaveFile).Select(x => x.Name).ToList();
                AddToDictionary(galraViaSettingsParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.CustomerArea, dataToLoad))
            {
                // First cannot throw here, because FileContentShouldBeLoaded found a matching
                // entry. It does take the CustomerId of the first CustomerArea entry, whether that
                // entry is selected or not.
                long customerAreaId = dataToLoad.First(x => x.ParameterFileData == ParameterFileDataEnum.CustomerArea)
                    .CustomerId;
                List<string> customerFilesParameterNames = existingParameters
                    .Where(x =>
                        x.ParameterCustomerAreas.Any(y => y.CustomerAreaId == customerAreaId) && x.GalraViaSaveProdCustomFile).Select(x => x.Name)
                    .ToList();
                AddToDictionary(customerFilesParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.Ident, dataToLoad))
            {
                List<string> identParameterNames = existingParameters
                    .Where(x => x.GalraViaSaveIdentFile).Select(x => x.Name).ToList();
                AddToDictionary(identParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.Production, dataToLoad))
            {
                var productionFileParameterNames = existingParameters
                    .Where(x => x.GalraViaSaveProductionFile).Select(x => x.Name).ToList();
                AddToDictionary(productionFileParameterNames, parameters, loadingParameters);
            }

            // Sections can overlap. A name flagged in several sections ends up once, with its
            // value from the loaded data.
            return parameters;
        }

        /// <summary>
        /// Mirrors the Parameter overload step for step, reading the flags and customer area ids
        /// from ParameterModel. The null selection again returns the caller's dictionary itself.
        /// </summary>
        private IDictionary<string, string> FilterParameters(IList<ParameterModel> existingParameters,
            IDictionary<string, string> loadingParameters, List<LoadParameterFileSettings> dataToLoad)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            if (dataToLoad == null)
            {
                return loadingParameters;
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.GalraViaSettings, dataToLoad))
            {
                List<string> galraViaSettingsParameterNames = existingParameters.Where(x => x.SaveToFile)
                    .Select(x => x.Name).ToList();
                AddToDictionary(galraViaSettingsParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.CustomerArea, dataToLoad))
            {
                // Same rule as the other overload: the first CustomerArea entry supplies the id,
                // and its presence is guaranteed by the check above.
                long customerAreaId = dataToLoad.First(x => x.ParameterFileData == ParameterFileDataEnum.CustomerArea)
                    .CustomerId;
                List<string> customerFilesParameterNames = existingParameters
                    .Where(x =>
                        x.CustomerAreaIds.Any(y => y == customerAreaId) && x.GalraViaSaveProdCustomFile).Select(x => x.Name)
                    .ToList();
                AddToDictionary(customerFilesParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.Ident, dataToLoad))
            {
                List<string> identParameterNames = existingParameters.Where(x => x.GalraViaSaveIdentFile)
                    .Select(x => x.Name).ToList();
                AddToDictionary(identParameterNames, parameters, loadingParameters);
            }

            if (FileContentShouldBeLoaded(ParameterFileDataEnum.Production, dataToLoad))
            {
                // Production uses SaveToProductionFile here, while the customer-area filter above
                // uses the same GalraViaSaveProdCustomFile flag as the Parameter overload.
                var productionFileParameterNames =
                    existingParameters.Where(x => x.SaveToProductionFile).Select(x => x.Name).ToList();
                AddToDictionary(productionFileParameterNames, parameters, loadingParameters);
            }

            return parameters;
        }

        /// <summary>
        /// Copies only names that exist in the loaded data. It uses the indexer instead of Add, so
        /// a name reached through a second section overwrites itself with the same value instead of
        /// throwing.
        /// </summary>
        private void AddToDictionary(IList<string> parameterNames, IDictionary<string, string> parameters,
            IDictionary<string, string> existingParameters)
        {
            foreach (string parameterName in parameterNames)
            {
                // Names from the definitions that are missing from the loaded data are skipped
                // without error.
                if (existingParameters.ContainsKey(parameterName))
                    parameters[parameterName] = existingParameters[parameterName];
            }
        }

        /// <summary>
        /// True only if at least one entry of the given kind is marked IsSelected. An entry of that
        /// kind that is not selected does not count.
        /// </summary>
        private bool FileContentShouldBeLoaded(ParameterFileDataEnum parameterFileData,
            List<LoadParameterFileSettings> dataToLoad)
        {
            return dataToLoad.Any(x =>
                x.ParameterFileData == parameterFileData && x.IsSelected);
        }

        private void AddControlParameters(ParameterGroupModel parameterGroup, IList<ParameterModel> parameters)
        {
        }

        /// <summary>
        /// Sets User, Expert and Service permissions from the current DataValue of parameters A3,
        /// J21 and J25. Each is found by its exact Name, taking the first match. Rules only assign
        /// permissions and never reset them, so a parameter not touched keeps its earlier rights.
        /// </summary>
        private void CheckParameterRights(IList<ParameterModel> parameterModels)
        {
            // When A3 is missing, the A3 rule is skipped, but the J21/J25 rules below still run.
            ParameterModel eA3 = parameterModels.Where(x => x.Name == "A3").FirstOrDefault();
            if (eA3 != null)
            {
                // The four listed A3 values open E17, E19, P11 and J16 to every role. The device
                // value is compared as the device writes it.
                if (eA3.DataValue.Equals("18") || eA3.DataValue.Equals("20") || eA3.DataValue.Equals("22") || eA3.DataValue.Equals("24"))
                {
                    ParameterModel eE17 = parameterModels.Where(x => x.Name == "E17").FirstOrDefault();
                    if (eE17 != null)
                    {
                        eE17.UserPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eE17.ExpertPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eE17.ServicePermission = GalraViaRightsEnum.AllowedByAllUsers;
                    }

                    ParameterModel eE19 = parameterModels.Where(x => x.Name == "E19").FirstOrDefault();
                    if (eE19 != null)
                    {
                        eE19.UserPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eE19.ExpertPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eE19.ServicePermission = GalraViaRightsEnum.AllowedByAllUsers;
                    }

                    ParameterModel eP11 = parameterModels.Where(x => x.Name == "P11").FirstOrDefault();
                    if (eP11 != null)
                    {
                        eP11.UserPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eP11.ExpertPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eP11.ServicePermission = GalraViaRightsEnum.AllowedByAllUsers;
                    }

                    ParameterModel eJ16 = parameterModels.Where(x => x.Name == "J16").FirstOrDefault();
                    if (eJ16 != null)
                    {
                        eJ16.UserPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eJ16.ExpertPermission = GalraViaRightsEnum.AllowedByAllUsers;
                        eJ16.ServicePermission = GalraViaRightsEnum.AllowedByAllUsers;
                    }
                }
            }

            // Both J21 and J25 must be present for any J rule to apply. Their DataValue must be
            // non-null, because Equals is called on it.
            ParameterModel eJ21 = parameterModels.Where(x => x.Name == "J21").FirstOrDefault();
            ParameterModel eJ25 = parameterModels.Where(x => x.Name == "J25").FirstOrDefault();
            if (eJ21 != null && eJ25 != null)
            {
                // Both set to "1": all nine listed J parameters are limited to the service
                // technician for all three roles. The comparisons are exact string matches, so
                // "01" or " 1" do not count.
                if (eJ21.DataValue.Equals("1") && eJ25.DataValue.Equals("1"))
                {
                    ParameterModel eJ18 = parameterModels.Where(x => x.Name == "J18").FirstOrDefault();
                    ParameterModel eJ19 = parameterModels.Where(x => x.Name == "J19").FirstOrDefault();
                    ParameterModel eJ20 = parameterModels.Where(x => x.Name == "J20").FirstOrDefault();
                    ParameterModel eJ31 = parameterModels.Where(x => x.Name == "J31").FirstOrDefault();
                    ParameterModel eJ32 = parameterModels.Where(x => x.Name == "J32").FirstOrDefault();
                    ParameterModel eJ34 = parameterModels.Where(x => x.Name == "J34").FirstOrDefault();
                    ParameterModel eJ36 = parameterModels.Where(x => x.Name == "J36").FirstOrDefault();
                    ParameterModel eJ37 = parameterModels.Where(x => x.Name == "J37").FirstOrDefault();
                    ParameterModel eJ38 = parameterModels.Where(x => x.Name == "J38").FirstOrDefault();

                    if (eJ18 != null)
                    {
                        eJ18.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ18.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ18.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ19 != null)
                    {
                        eJ19.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ19.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ19.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ20 != null)
                    {
                        eJ20.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ20.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ20.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ31 != null)
                    {
                        eJ31.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ31.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ31.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ32 != null)
                    {
                        eJ32.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ32.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ32.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ34 != null)
                    {
                        eJ34.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ34.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ34.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ36 != null)
                    {
                        eJ36.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ36.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ36.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ37 != null)
                    {
                        eJ37.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ37.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ37.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ38 != null)
                    {
                        eJ38.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ38.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ38.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }
                }

                // One of J21 and J25 is "0" and the other is "-1": only J18, J19 and J20 are
                // limited. This cannot overlap with the other two rules, because each rule needs a
                // different pair of values.
                if ((eJ21.DataValue.Equals("0") && eJ25.DataValue.Equals("-1")) ||
                    (eJ21.DataValue.Equals("-1") && eJ25.DataValue.Equals("0")))
                {
                    ParameterModel eJ18 = parameterModels.Where(x => x.Name == "J18").FirstOrDefault();
                    ParameterModel eJ19 = parameterModels.Where(x => x.Name == "J19").FirstOrDefault();
                    ParameterModel eJ20 = parameterModels.Where(x => x.Name == "J20").FirstOrDefault();

                    if (eJ18 != null)
                    {
                        eJ18.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ18.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ18.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ19 != null)
                    {
                        eJ19.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ19.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ19.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ20 != null)
                    {
                        eJ20.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ20.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ20.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }
                }

                // One of them is "1" and the other is "-1": only J31, J32, J34, J36, J37 and J38
                // are limited. For example, J21="1" and J25="-1" land here and leave J18 to J20
                // unchanged.
                if ((eJ21.DataValue.Equals("1") && eJ25.DataValue.Equals("-1")) ||
                    (eJ21.DataValue.Equals("-1") && eJ25.DataValue.Equals("1")))
                {
                    ParameterModel eJ31 = parameterModels.Where(x => x.Name == "J31").FirstOrDefault();
                    ParameterModel eJ32 = parameterModels.Where(x => x.Name == "J32").FirstOrDefault();
                    ParameterModel eJ34 = parameterModels.Where(x => x.Name == "J34").FirstOrDefault();
                    ParameterModel eJ36 = parameterModels.Where(x => x.Name == "J36").FirstOrDefault();
                    ParameterModel eJ37 = parameterModels.Where(x => x.Name == "J37").FirstOrDefault();
                    ParameterModel eJ38 = parameterModels.Where(x => x.Name == "J38").FirstOrDefault();

                    if (eJ31 != null)
                    {
                        eJ31.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ31.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ31.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ32 != null)
                    {
                        eJ32.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ32.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ32.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ34 != null)
                    {
                        eJ34.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ34.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ34.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ36 != null)
                    {
                        eJ36.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ36.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ36.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ37 != null)
                    {
                        eJ37.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ37.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ37.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }

                    if (eJ38 != null)
                    {
                        eJ38.UserPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ38.ExpertPermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                        eJ38.ServicePermission = GalraViaRightsEnum.AllowedByServiceTechnician;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up definitions by device id alone, with no IO-Link or firmware branch. The caller
        /// chooses the converter set that the inner fill uses.
        /// </summary>
        public void FillParametersByDB(ParameterFile parameterFile, IDictionary<string, string> parameters,
            long deviceId, StateMachine stateMachine, List<LoadParameterFileSettings> dataToLoad,
            bool isFilledFromDevice, IParameterValueConverterSet parameterValueConverterSet)
        {
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // The same open unit of work is passed on, so the lookup and the fill share one
                // read-committed scope that is disposed when the fill returns.
                IList<Parameter> parameterDefinitions = _parameterService.GetParametersByDeviceId(unitOfWork, deviceId);
                FillParametersByDB(unitOfWork, parameterFile, parameters, parameterDefinitions, stateMachine,
                    dataToLoad, isFilledFromDevice, parameterValueConverterSet);
            }
        }
    }
}
