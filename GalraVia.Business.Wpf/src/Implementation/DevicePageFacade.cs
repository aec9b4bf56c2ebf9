/*
 * Builds and refreshes the device page view model from an in-memory ParameterFile and saves that
 * file back to disk as a parameter (.pxdx) or linearization (.linx) file. Refresh sorts the file's
 * parameter groups into menu entries, keeping only groups that have a visible parameter for the
 * current program mode. The save methods copy selected properties into a fresh ParameterFile, map
 * it to a data model, persist it through ParameterFilesService, and then call AcceptValues on the
 * original with the saved key/value pairs. Settings are reloaded on every call that needs a path,
 * and the injected services are the only state the class holds across calls.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using LanriRen.QUALARO.Data;

using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Entities.FileSystem;
using GalraVia.Entities;
using AutoMapper;
using LanriRen.QUALARO.Shared.Translation;
using System.IO;
using System;
using GalraVia.Models.Wpf.DataModels;

namespace GalraVia.Business.Wpf.Implementation
{
    /// <summary>
    /// Stateless apart from the services injected in the constructor, so one instance can serve
    /// repeated Refresh and save calls.
    /// </summary>
    public class DevicePageFacade : AbstractBusinessFacade, IDevicePageFacade
    {
        /// <summary>
        /// Each call that needs SavePath or LinearizationSavePath reloads the settings through this
        /// service, so path changes take effect without recreating the facade.
        /// </summary>
        private readonly SettingsService _settingService;
        private readonly ParameterService _parameterService;
        private readonly ParameterFilesService _parameterFilesService;
        private readonly ParameterGroupsService _parameterGroupsService;

        public DevicePageFacade(IUnitOfWorkFactory unitOfWorkFactory,
                                 IApplicationServiceContext serviceContext,
                                 IMapper mappingEngine,
                                 SettingsService settingsService,
                                 ParameterFilesService parameterFilesService,
                                 ParameterGroupsService parameterGroupsService,
                                 ParameterService parameterService) :
            base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _settingService = settingsService;
            _parameterService = parameterService;
            _parameterFilesService = parameterFilesService;
            _parameterGroupsService = parameterGroupsService;
        }

        /// <summary>
        /// The directory is created before it is returned, so callers get a folder that exists;
        /// Create does nothing if the folder is already there.
        /// </summary>
        public DirectoryInfo GetSavePath()
        {
            DirectoryInfo savePath = new DirectoryInfo(_settingService.Load().SavePath);
            savePath.Create();
            return savePath;
        }

        /// <summary>
        /// Works like GetSavePath but uses the separate linearization folder from the settings.
        /// </summary>
        public DirectoryInfo GetLinearizationSavePath()
        {
            DirectoryInfo linearizationSavePath = new DirectoryInfo(_settingService.Load().LinearizationSavePath);
            linearizationSavePath.Create();
            return linearizationSavePath;
        }

        /// <summary>
        /// Removes the recent-file entry matching the given name; which entry matches is decided by
        /// the service.
        /// </summary>
        public void RemoveRecentParameterFiles(string fileName)
        {
            _parameterFilesService.DeleteRecentParameterFile(fileName);
        }

        /// <summary>
        /// Maps each stored entry to a RecentParameterFile in the order the service returns them;
        /// if there are none, the result is an empty list rather than null.
        /// </summary>
        public IList<RecentParameterFile> GetRecentParameterFiles()
        {
            List<RecentParameterFile> recentParameterFiles = new List<RecentParameterFile>();
            var entities = _parameterFilesService.LoadRecentParameterFiles();
            foreach (var recentParameterFile in entities)
            {
                recentParameterFiles.Add(Mapper.Map<RecentParameterFileDataModel, RecentParameterFile>(recentParameterFile));
            }
            return recentParameterFiles;
        }

        /// <summary>
        /// Currently the same as Refresh; the first build and later rebuilds share one code path.
        /// </summary>
        public DevicePageModel InitModel(DevicePageModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            return Refresh(model, parameterFile, programMode, stateMachine);
        }

        /// <summary>
        /// A null model is replaced by a new one. If the file has no Module or no ModuleType, the
        /// model is returned without its collections being touched. Note that the demand value
        /// check reads stateMachine.ProgramMode, while group visibility uses the programMode
        /// argument.
        /// </summary>
        public DevicePageModel Refresh(DevicePageModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            if (model == null)
            {
                model = new DevicePageModel();
            }
            if (parameterFile.Module?.ModuleType != null)
            {
                List<ControlType> demandValueGeneratorControlTypeList;

                // Existing collections are emptied instead of replaced, so anything already
                // holding these ObservableCollection instances sees the rebuilt content.
                if (model.ParameterGroups == null) { model.ParameterGroups = new ObservableCollection<ParameterGroupModel>(); }
                else if (model.ParameterGroups.Count > 0) { model.ParameterGroups.Clear(); }

                if (model.SettingParamter == null) { model.SettingParamter = new ObservableCollection<ParameterModel>(); }
                else if (model.SettingParamter.Count > 0) { model.SettingParamter.Clear(); }

                if (model.MenuModel == null) { model.MenuModel = new ObservableCollection<MenuModel>(); }
                else if (model.MenuModel.Count > 0) { model.MenuModel.Clear(); }

                // This menu entry collects the device-model groups and the optional demand value
                // node; it is inserted at the top of the menu after the main loop.
                MenuModel deviceModelMenuItem = new MenuModel();
                deviceModelMenuItem.Name = Translation.Engine.TranslateString("DeviceModel");
                deviceModelMenuItem.ParameterGroups = new ObservableCollection<ParameterGroupModel>();
                deviceModelMenuItem.ParameterGroupWithoutGroup = null;

                // When left empty, the later loop excludes only DemandValueGenerator groups, so
                // the four demand-value control types appear there as ordinary groups.
                demandValueGeneratorControlTypeList = new List<ControlType>();

                // In User mode, or when the state machine reports no DemandValueGenerator group,
                // this block is skipped and no demand value node is created.
                if (stateMachine.ParameterGroupExists(ControlType.DemandValueGenerator) && stateMachine.ProgramMode != ProgramMode.User)
                {
                    demandValueGeneratorControlTypeList = new List<ControlType>() { ControlType.DemandValueDefaultSetpointconfiguration, ControlType.DemandValueParameterConfiguration, ControlType.DemandValueParameterConfigurationWithIoddReference, ControlType.CheckingFunctionDefaultSetpointconfiguration };
                    var demandValueGeneratorMenuItem = new ParameterGroupModel() { Name = Translation.Engine.TranslateString("DemandValueGeneratorModel"), ParameterGroups = new ObservableCollection<ParameterGroupModel>(), ControlType = ControlType.DemandValueGenerator };
                    // Distinct collapses the many parameters that share one group into that group,
                    // keeping the order in which each group first appears in Parameters.
                    foreach (var parameterGroupModel in parameterFile.Parameters.Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType != ControlType.DemandValueGenerator && demandValueGeneratorControlTypeList.Contains(x.ParameterGroup.ControlType)).Select(x => x.ParameterGroup).Distinct())
                    {
                        if (parameterGroupModel != null)
                        {
                            parameterGroupModel.ProgramMode = programMode;
                            parameterGroupModel.CustomerAreaId = stateMachine.CustomerAreaId;

                            // A visible group is added both to the flat model list and under the
                            // demand value node. The node itself is added to the device model
                            // entry even if none of its groups are visible.
                            if (IsParameterGroupVisible(programMode, parameterGroupModel.Parameters, parameterGroupModel, stateMachine))
                            {
                                model.ParameterGroups.Add(parameterGroupModel);
                                demandValueGeneratorMenuItem.ParameterGroups.Add(parameterGroupModel);
                            }
                        }
                    }
                    deviceModelMenuItem.ParameterGroups.Add(demandValueGeneratorMenuItem);
                }

                // For Loup modules, grp is preloaded with every Loup group whose control type is
                // ChecksumGroup or CheckingFunction. It is loaded only when the file has at least
                // one grouped parameter, and later takes the place of the Projectstatistic group.
                List<ParameterGroupModel> grp = new List<ParameterGroupModel>();
                if (parameterFile.Module.ModuleType == ModuleType.Loup)
                {
                    var parameterGroupsIds = parameterFile.Parameters.Where(x => x.ParameterGroup != null).Select(x => x.ParameterGroup).Distinct();

                    if (parameterGroupsIds.Any())
                    {
                        // The unit of work lives only for the query and the mapping, so the mapped
                        // models no longer depend on it.
                        using (IUnitOfWork uow = _unitOfWorkFactory.Create())
                        {
                            var allParameterGroups = _parameterGroupsService.GetParameterGroups(uow, ModuleType.Loup);
                            var parameterIDs = allParameterGroups.Where(x => x.ControlType == ControlType.ChecksumGroup || x.ControlType == ControlType.CheckingFunction).ToList();
                            grp = _mappingEngine.Map<List<ParameterGroupModel>>(parameterIDs);
                        }
                    }
                }
                // The group query is rebuilt for both the count and each element, with the same
                // filter each time. For example, parameters in groups A, A, B, C give the list [A,
                // B, C], and i runs from 0 to 2.
                for (int i = 0; i < parameterFile.Parameters.Where(x => x.ParameterGroup != null && x.ParameterGroup.ControlType != ControlType.DemandValueGenerator && !demandValueGeneratorControlTypeList.Contains(x.ParameterGroup.ControlType)).Select(x => x.ParameterGroup).Distinct().ToList().Count; i++)
                {
                    ParameterGroupModel nextParameterModel = parameterFile.Parameters.Where(x => x?.ParameterGroup != null && x.ParameterGroup.ControlType != ControlType.DemandValueGenerator && !demandValueGeneratorControlTypeList.Contains(x.ParameterGroup.ControlType)).Select(x => x.ParameterGroup).Distinct().ToList()[i];

                    if (nextParameterModel != null)
                    {
                        // For Loup files, the Projectstatistic group is not shown itself: the
                        // groups in grp are added to the flat list and the device model entry
                        // without any visibility check, and continue skips the rest. If a
                        // ValveFunctions group came earlier in the list, grp already holds that
                        // branch's A2 groups instead.
                        if (parameterFile.Module.ModuleType == ModuleType.Loup && nextParameterModel.ControlType == ControlType.Projectstatistic && grp.Any())
                        {
                           
                            foreach (var item in grp)
                            {
                                model.ParameterGroups.Add(item);
                                deviceModelMenuItem.ParameterGroups.Add(item);
                            }
                            continue;
                            
                        }
                        // When any dynamic parameter belongs to a group, grp is reloaded with the
                        // Loup checksum or checking-function groups whose Identifier is "A2".
                        // Their children, or the item itself when it has no children, get
                        // OverrideHidden set. The current ValveFunctions group is not changed by
                        // this.
                        if (nextParameterModel.ControlType == ControlType.ValveFunctions)
                        {
                            if (parameterFile.Parameters.Where(x => x.IsDynamic).Where(x => x.ParameterGroup != null).Select(x => x.ParameterGroup).Distinct().Any())
                            {
                                using (IUnitOfWork uow = _unitOfWorkFactory.Create())
                                {
                                    var allParameterGroups = _parameterGroupsService.GetParameterGroups(uow, ModuleType.Loup);
                                    var parameterIDs = allParameterGroups.Where(x => x.ControlType == ControlType.ChecksumGroup || x.ControlType == ControlType.CheckingFunction).Where(x => x.Identifier == "A2").ToList();
                                    grp = _mappingEngine.Map<List<ParameterGroupModel>>(parameterIDs);

                                    if (grp.Count > 0)
                                    {
                                        foreach (var item in grp)
                                        {
                                            if (item.ParameterGroups.Count > 0)
                                            {
                                                foreach (var group in item.ParameterGroups)
                                                {
                                                    group.OverrideHidden = true;
                                                }
                                            }
                                            else
                                            {
                                                item.OverrideHidden = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // These assignments change the group objects that the ParameterFile itself
                        // holds, not copies.
                        nextParameterModel.ProgramMode = programMode;
                        nextParameterModel.CustomerAreaId = stateMachine.CustomerAreaId;

                        if (IsParameterGroupVisible(programMode, nextParameterModel.Parameters, nextParameterModel, stateMachine))
                        {
                            // Device-model groups go under the shared device model entry. Any
                            // other visible group gets its own top-level menu entry with an empty
                            // ParameterGroups list and the group set as
                            // ParameterGroupWithoutGroup.
                            if (nextParameterModel.IsDeviceModelGroup)
                            {
                                model.ParameterGroups.Add(nextParameterModel);
                                deviceModelMenuItem.ParameterGroups.Add(nextParameterModel);
                            }
                            else
                            {
                                var menuItem = new MenuModel();
                                menuItem.Name = nextParameterModel.Name;
                                menuItem.ParameterGroups = new ObservableCollection<ParameterGroupModel>();
                                model.ParameterGroups.Add(nextParameterModel);
                                menuItem.ParameterGroupWithoutGroup = nextParameterModel;

                                model.MenuModel.Add(menuItem);
                            }
                        }
                    }
                }

                // Inserted at index 0 after the loop, so it comes before the per-group entries
                // added during the loop.
                model.MenuModel.Insert(0, deviceModelMenuItem);

                // The marker "_U15_" is removed and the rest is parsed; for example "_U15_3"
                // becomes 3. A null message or text that does not parse gives 0.
                int.TryParse(parameterFile.ErrorMessage?.Replace("_U15_", ""), out int output);
                model.CommunicationState = output;
                // The translation key is the fixed prefix followed by the raw ErrorMessage; a null
                // message gives just the prefix.
                model.CommunicationMessage = Translation.Engine.TranslateString($"CommunicationMessage{parameterFile.ErrorMessage}");
                model.IsConnected = parameterFile.IsConnected;
                model.IsIOLinkDevice = parameterFile.IsIOLinkDevice;
                model.AreParameterChangesAvailable = parameterFile.HasParametersDifferentFromValve;
                model.IsDynamicParameterVisible = parameterFile.Parameters.Any(x => x.IsDynamic);
                model.DeviceState = parameterFile.DeviceState;
                model.PIDStatus = parameterFile.PIDStatus;
                // Shown only when the device is connected and the state machine has an
                // ElectronicType; otherwise false.
                model.IsSaveParameterVisible = (parameterFile.IsConnected && stateMachine.ElectronicType != null) ? stateMachine.ElectronicType.HasSaveParameter : false;
                model.IsNotSerialCommunication = parameterFile.IsIOLinkDevice;
                model.CurrentProgramMode = stateMachine.ProgramMode;
                // True only if a parameter with IOLinkId "V_Device_Local" holds a
                // NamedValue<double> whose value is 0. Any other value type gives null, which is
                // not equal to 0.
                model.IsControlWordViaBus = parameterFile.Parameters.Any(x => x.IOLinkId == "V_Device_Local" && (x.Value as NamedValue<double>)?.Value == 0);
                // Texts are assigned only for the listed values; any other IsConnected or
                // DeviceState value leaves the text a reused model already had.
                if (model.IsConnected == true) { model.ConnectionText = Translation.Engine.TranslateString("Online"); }
                if (model.IsConnected == false) { model.ConnectionText = Translation.Engine.TranslateString("Offline"); }
                if (model.DeviceState == "0") { model.DeviceStateText = Translation.Engine.TranslateString("Disabled "); }
                if (model.DeviceState == "1") { model.DeviceStateText = Translation.Engine.TranslateString("Enabled"); }
                if (model.DeviceState == "2") { model.DeviceStateText = Translation.Engine.TranslateString("NA"); }

                // Settings parameters are chosen by the ShowInSettings flag alone, whatever their
                // group, and are appended in file order.
                foreach (var parameterModel in parameterFile.Parameters.Where(x => x.ShowInSettings))
                {
                    model.SettingParamter.Add(parameterModel);
                }
            }

            return model;
        }

        /// <summary>
        /// OverrideHidden hides a group in every mode. Otherwise the group is visible if at least
        /// one of its parameters has a permission other than none for the given mode. User mode and
        /// any mode not listed use UserPermission, and an empty parameter list always gives false.
        /// </summary>
        private bool IsParameterGroupVisible(ProgramMode programMode, IList<ParameterModel> parameters, ParameterGroupModel parameterGroupModel, StateMachine stateMachine)
        {
            if (parameterGroupModel.OverrideHidden)
            {
                return false;
            }

            if (programMode == ProgramMode.Developer)
            {
                if (parameters.Any(y => y.DeveloperPermission != GalraViaRightsEnum.none)) { return true; }
            }
            else if (programMode == ProgramMode.Expert)
            {
                if (parameters.Any(y => y.ExpertPermission != GalraViaRightsEnum.none)) { return true; }
            }
            else if (programMode == ProgramMode.CustomerArea)
            {
                // Matching parameters in the parameter group have been searched for with regard to the current customer ID
                if (parameters.Any(y => y.ShouldDisplayInCustomerArea(stateMachine.CustomerAreaId))) { return true; }
            }
            else
            {
                if (parameters.Any(y => y.UserPermission != GalraViaRightsEnum.none)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// A missing or empty file name defaults to a file in SavePath. Only the listed properties
        /// are copied, and ProgramMode and CustomerAreaId come from the arguments, not from the
        /// file.
        /// </summary>
        public void SaveParameterFile(ParameterFile parameterFile, bool isOnline, ProgramMode programMode, long customerAreaId)
        {
            if (parameterFile.Filename == null || parameterFile.Filename.FullName == string.Empty)
            {
                parameterFile.Filename = new FileInfo($"{_settingService.Load().SavePath}\\Neue Datei.pxdx");
            }
            var entity = Mapper.Map<ParameterFile, ParameterFileDataModel>(new ParameterFile()
            {
                ConnectedBaudRate = parameterFile.ConnectedBaudRate,
                ConnectedComPort = parameterFile.ConnectedComPort,
                DeviceCode = parameterFile.DeviceCode,
                ErrorMessage = parameterFile.ErrorMessage,
                FileDataParameter = parameterFile.FileDataParameter,
                FileErrorReactions = parameterFile.FileErrorReactions,
                FileProductionErrorReactions = parameterFile.FileProductionErrorReactions,
                Filename = parameterFile.Filename,
                Firmware = parameterFile.Firmware,
                IsConnected = parameterFile.IsConnected,
                Module = parameterFile.Module,
                DeviceId = parameterFile.DeviceId,
                VendorId = parameterFile.VendorId,
                IsIOLinkDevice = parameterFile.IsIOLinkDevice,
                Parameters = parameterFile.Parameters,
                ProgramMode = programMode,
                ErrorReactionModel = parameterFile.ErrorReactionModel,
                ProductionErrorReactionModel = parameterFile.ProductionErrorReactionModel,
                CustomerAreaId = customerAreaId,
                CustomerAreaName = parameterFile.CustomerAreaName,
            });

            // If the extension is not .pxdx, the data model gets the .pxdx name and the file at
            // the old path is deleted. FileInfo.Delete does nothing if no file is there.
            FileInfo fileInfo = new FileInfo(entity.Filename);
            if (fileInfo.Extension != ".pxdx")
            {
                entity.Filename = Path.ChangeExtension(entity.Filename, ".pxdx");
                fileInfo.Delete();
            }

            // Passes true here, while the linearization save passes false; what the flag means is
            // up to the service.
            _parameterFilesService.SaveParameterFile(entity, true);

            // Uses the indexer, so a repeated ParameterKey keeps the last value instead of
            // throwing. Keys are case-sensitive, unlike the linearization save.
            var changedParameters = new Dictionary<string, string>();
            foreach (var param in entity.Parameters)
            {
                changedParameters[param.ParameterKey] = param.ParameterValue;
            }

            // Called only after the save returns, so if saving throws, the in-memory file does not
            // take on the values.
            parameterFile.AcceptValues(changedParameters, isOnline);
        }

        /// <summary>
        /// A missing name defaults to a .linx file in SavePath, not in LinearizationSavePath. Only
        /// parameters whose Name starts with "D" are saved, and program mode, customer area and the
        /// error reaction models are not copied.
        /// </summary>
        public void SaveLinearizationFile(ParameterFile parameterFile, bool isOnline)
        {
            if (parameterFile.Filename == null || parameterFile.Filename.FullName == string.Empty)
            {
                parameterFile.Filename = new FileInfo($"{_settingService.Load().SavePath}\\Neue Datei.linx");
            }
            var entity = Mapper.Map<ParameterFile, ParameterFileDataModel>(new ParameterFile()
            {
                ConnectedBaudRate = parameterFile.ConnectedBaudRate,
                ConnectedComPort = parameterFile.ConnectedComPort,
                DeviceCode = parameterFile.DeviceCode,
                ErrorMessage = parameterFile.ErrorMessage,
                FileDataParameter = parameterFile.FileDataParameter,
                FileErrorReactions = parameterFile.FileErrorReactions,
                FileProductionErrorReactions = parameterFile.FileProductionErrorReactions,
                Filename = parameterFile.Filename,
                Firmware = parameterFile.Firmware,
                IsConnected = parameterFile.IsConnected,
                Module = parameterFile.Module,
                DeviceId = parameterFile.DeviceId,
                VendorId = parameterFile.VendorId,
                IsIOLinkDevice = parameterFile.IsIOLinkDevice,
                Parameters = parameterFile.Parameters.Where(x => x.Name.StartsWith("D")).ToList()
            });

            // Same extension rule as the parameter save: the name is changed to .linx and any file
            // at the old path is deleted.
            FileInfo fileInfo = new FileInfo(entity.Filename);
            if (fileInfo.Extension != ".linx")
            {
                entity.Filename = Path.ChangeExtension(entity.Filename, ".linx");
                fileInfo.Delete();
            }

            _parameterFilesService.SaveParameterFile(entity, false);

            // ToDictionary with OrdinalIgnoreCase throws ArgumentException if two saved keys
            // differ only in case; in that case AcceptValues is not called.
            parameterFile.AcceptValues(entity.Parameters.ToDictionary(g => g.ParameterKey, g => g.ParameterValue, StringComparer.OrdinalIgnoreCase), isOnline);
        }
    }
}
