/*
 * Backs the new-parameter-file screen. It builds the module-type list, loads parameter and
 * linearization files from disk, creates new parameter files filled from the database, and keeps
 * the recent-files list. A load reads the file through ParameterFilesService and maps it to a
 * ParameterFile with AutoMapper. It then finds the module type in a short read-committed unit of
 * work: by vendor and device id for IO-Link devices, by device code otherwise. Only
 * LoadParameterFile and AddRecentParameterFile write the recent list. Each moves the file to the
 * front and saves the whole list back through the service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using AutoMapper;
using GalraVia.Entities.FileSystem;

using LanriRen.QUALARO.Data;

using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.NewParameterFile;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System.IO;

namespace GalraVia.Business.Wpf.Implementation
{
    public class NewParameterFileFacade : AbstractBusinessFacade, INewParameterFileFacade
    {
        #region fields
        private ParameterFilesService _parameterFilesService;
        private ParameterService _parameterService;
        private ElectronicTypeService _electronicTypeService;
        /// <summary>
        /// CreateNewParameterFile uses this to fill a new file's parameters from the database.
        /// </summary>
        private IParameterFacade _parameterFacade;
        #endregion

        #region constructor
        public NewParameterFileFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, ParameterFilesService parameterFilesService, ElectronicTypeService electronicTypeService, ParameterService parameterService, IParameterFacade parameterFacade) : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _parameterFilesService = parameterFilesService;
            _electronicTypeService = electronicTypeService;
            _parameterService = parameterService;
            _parameterFacade = parameterFacade;
        }
        #endregion

        #region public methods
        public NewParameterFileModel GetInitialModel()
        {
            NewParameterFileModel model = new NewParameterFileModel();

            List<Module> moduleTypes = new List<Module>();
            // Adds one Module per ModuleType value, in the order Enum.GetValues returns them. Each
            // Module holds only its type.
            foreach (ModuleType type in new List<ModuleType>(Enum.GetValues(typeof(ModuleType)).Cast<ModuleType>()))
            {
                moduleTypes.Add(new Module { ModuleType = type });
            }
            model.ModuleTypes = new ObservableCollection<Module>(moduleTypes);

            return model;
        }    

        /// <summary>
        /// Loads a parameter file and records it as the most recently used. Returns null for a null
        /// path, a path with no file, or a file the service could not load. When the file is gone,
        /// its entry is removed from the recent list.
        /// </summary>
        public ParameterFile LoadParameterFile(string parameterFilePath, IList<RecentParameterFile> recentParameters)
        {
            if (parameterFilePath == null)
            {
                return null;
            }

            ParameterFile parameterFileModel = null;
            FileInfo parameterFileInfo = new FileInfo(parameterFilePath);
            if (parameterFileInfo.Exists)
            {
                ParameterFileDataModel loadedFile = _parameterFilesService.LoadParameterFile(parameterFileInfo);
                if (loadedFile != null)
                {
                    parameterFileModel = Mapper.Map<ParameterFileDataModel, ParameterFile>(loadedFile);

                    using (IUnitOfWork uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
                    {

                        // Sets the module type of the parameter.
                        // IO-Link device uses VendorId, DeviceId. Normal device uses device code.
                        if (parameterFileModel.IsIOLinkDevice)
                        {
                            parameterFileModel.Module = new Module {ModuleType = _electronicTypeService.GetModuleTypeByVendorIdAndDeviceId(uow, parameterFileModel.DeviceId, parameterFileModel.VendorId)};                            
                        }
                        else
                        {
                            parameterFileModel.Module = new Module {ModuleType = _electronicTypeService.GetModuleTypeByDeviceCode(uow, parameterFileModel.DeviceCode)};
                        }
                    }
                    // The caller's list is copied first, so it is left unchanged. The mapped copy
                    // is the one that gets saved.
                    List<RecentParameterFileDataModel> updatedParameters = Mapper.Map<List<RecentParameterFile>, List<RecentParameterFileDataModel>>(new List<RecentParameterFile>(recentParameters));
                    // Matching uses the path exactly as passed in plus the file name. An earlier
                    // entry for the same file is dropped and then reinserted at index 0, so [A, B,
                    // C] with B loaded becomes [B, A, C].
                    updatedParameters.RemoveAll(x => x.FileLocation == parameterFilePath && x.Filename == parameterFileInfo.Name);
                    // The firmware text is empty when the file has no firmware. ToCorrectedString
                    // builds the module-type text from three inputs: the module type, the A2
                    // parameter's value read as a nullable int, and the device code, or the device
                    // id when the code is null.
                    updatedParameters.Insert(0, new RecentParameterFileDataModel
                    {
                        FileLocation = parameterFilePath,
                        Filename = parameterFileInfo.Name,
                        FW = parameterFileModel.Firmware == null ? string.Empty : parameterFileModel.Firmware.Version.ToString(),
                        Moduletype = (parameterFileModel.Module?.ModuleType).ToCorrectedString(parameterFileModel.Parameters.FirstOrDefault(x => x.Name == "A2")?.DataValue.ToNullableInt(), parameterFileModel.DeviceCode ?? parameterFileModel.DeviceId.ToString())
                    });

                    _parameterFilesService.SaveRecentParameterFiles(updatedParameters);
                }               
            }
            else
            {
                // Runs only when no file exists at the path, so the stale entry for it is removed.
                _parameterFilesService.DeleteRecentParameterFile(parameterFilePath);
            }

            return parameterFileModel;
        }

        /// <summary>
        /// Loads the file through the service's linearization loader and finds its module type the
        /// same way as LoadParameterFile. It never touches the recent list, even when the file is
        /// missing, and returns null for a null path, a missing file or a failed load.
        /// </summary>
        public ParameterFile LoadLinearizationFile(string parameterFilePath)
        {
            if (parameterFilePath == null)
            {
                return null;
            }

            ParameterFile parameterFileModel = null;
            FileInfo parameterFileInfo = new FileInfo(parameterFilePath);
            if (parameterFileInfo.Exists)
            {
                ParameterFileDataModel loadedFile = _parameterFilesService.LoadLinearizationFile(parameterFileInfo);
                if (loadedFile != null)
                {
                    parameterFileModel = Mapper.Map<ParameterFileDataModel, ParameterFile>(loadedFile);
                    using (IUnitOfWork uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
                    {
                        // Sets the module type of the parameter.
                        // IO-Link device uses VendorId, DeviceId. Normal device uses device code.
                        if (parameterFileModel.IsIOLinkDevice)
                        {
                            parameterFileModel.Module = new Module { ModuleType = _electronicTypeService.GetModuleTypeByVendorIdAndDeviceId(uow, parameterFileModel.DeviceId, parameterFileModel.VendorId) };
                        }
                        else
                        {
                            parameterFileModel.Module = new Module { ModuleType = _electronicTypeService.GetModuleTypeByDeviceCode(uow, parameterFileModel.DeviceCode) };
                        }
                    }
                }
            }
            return parameterFileModel;
        }

        public ParameterFile CreateNewParameterFile(string deviceCode, Firmware firmware, FileInfo filePath, StateMachine stateMachine)
        {
            // The file starts with an empty FileDataParameter dictionary. That same dictionary
            // instance is handed to FillParametersByDB below, along with the device code, firmware
            // and state machine.
            ParameterFile newParameterFile = new ParameterFile
                                                 {
                                                     DeviceCode = deviceCode,
                                                     FileDataParameter = new Dictionary<string, string>(),
                                                     Filename = filePath,
                                                     Firmware = firmware
                                                 };

            // The module type comes from the device code only. This unit of work is disposed
            // before FillParametersByDB runs, so the fill does not run inside it.
            using (IUnitOfWork uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                // Sets the module type of the parameter.
                newParameterFile.Module = new Module { ModuleType = _electronicTypeService.GetModuleTypeByDeviceCode(uow, deviceCode) };
            }
            _parameterFacade.FillParametersByDB(newParameterFile, newParameterFile.FileDataParameter, deviceCode, firmware, stateMachine, null, true);

            return newParameterFile;
        }

        /// <summary>
        /// Returns the same instance it was given, unchanged.
        /// </summary>
        public NewParameterFileModel Refresh(NewParameterFileModel newParameterFileModel)
        {
            return newParameterFileModel;
        }

        public void SetCompatibleFirmwares(NewParameterFileModel newParameterFileModel, Module module)
        {
            // module.ModuleType must have a value, because .Value is read below.
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                Version testVersion = new Version();
                // A string that fails Version.TryParse becomes a Firmware with a null Version and
                // is then filtered out. For example, ["1.2", "abc", "1.10"] gives 1.10 then 1.2.
                // testVersion only receives the TryParse output; the kept strings are parsed again
                // by the constructor.
                newParameterFileModel.CompatibleFirmwares =
                    new ObservableCollection<Firmware>(_electronicTypeService.GetCompatibleFirmwares(unitOfWork, module.ModuleType.Value).Select(x => new Firmware { Version = Version.TryParse(x, out testVersion) ? new System.Version(x) : null }).Where(x => x.Version != null).OrderByDescending(x => x.Version));
            }
        }

        /// <summary>
        /// Returns the lookup result directly, null included, without wrapping it in a Module.
        /// </summary>
        public ModuleType? GetModuleTypeByDeviceCode(string deviceCode)
        {
            ModuleType? moduleType = null;
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
            {
                moduleType = _electronicTypeService.GetModuleTypeByDeviceCode(unitOfWork, deviceCode);
            }
            return moduleType;
        }

        /// <summary>
        /// Only delegates to the service; lists already held in memory are not changed here.
        /// </summary>
        public void DeleteAllRecentParameterFiles()
        {
            _parameterFilesService.DeleteAllRecentParameterFiles();
        }

        /// <summary>
        /// Reads a parameter file and finds its module type like LoadParameterFile, but leaves the
        /// recent list alone and deletes nothing when the file is missing. Returns null for a null
        /// name, a missing file or a failed load.
        /// </summary>
        public ParameterFile ReadParameterFileContents(string filename)
        {
            if (filename == null)
            {
                return null;
            }

            ParameterFile parameterFileModel = null;
            FileInfo parameterFileInfo = new FileInfo(filename);
            if (parameterFileInfo.Exists)
            {
                ParameterFileDataModel loadedFile = _parameterFilesService.LoadParameterFile(parameterFileInfo);
                if (loadedFile != null)
                {
                    parameterFileModel = Mapper.Map<ParameterFileDataModel, ParameterFile>(loadedFile);

                    using (IUnitOfWork uow = _unitOfWorkFactory.Create(IsolationLevel.ReadCommitted))
                    {

                        // Sets the module type of the parameter.
                        // IO-Link device uses VendorId, DeviceId. Normal device uses device code.
                        if (parameterFileModel.IsIOLinkDevice)
                        {
                            parameterFileModel.Module = new Module { ModuleType = _electronicTypeService.GetModuleTypeByVendorIdAndDeviceId(uow, parameterFileModel.DeviceId, parameterFileModel.VendorId) };
                        }
                        else
                        {
                            parameterFileModel.Module = new Module { ModuleType = _electronicTypeService.GetModuleTypeByDeviceCode(uow, parameterFileModel.DeviceCode) };
                        }
                    }
                }
            }

            return parameterFileModel;
        }

        public IList<RecentParameterFile> LoadRecentParameterFiles()
        {
            // Maps the stored recent entries into the screen-side RecentParameterFile list.
            return Mapper.Map<IList<RecentParameterFileDataModel>, IList<RecentParameterFile>>(_parameterFilesService.LoadRecentParameterFiles());
        }

        /// <summary>
        /// Puts the given file at the front of the recent list and saves the list. The caller's
        /// list is copied, not modified.
        /// </summary>
        public void AddRecentParameterFile(ParameterFile parameterFile, FileInfo parameterFileInfo, List<RecentParameterFile> recentParameterFiles)
        {
            List<RecentParameterFileDataModel> recentParameters = Mapper.Map<List<RecentParameterFile>, List<RecentParameterFileDataModel>>(new List<RecentParameterFile>(recentParameterFiles));
            // Entries match on FileInfo.FullName, the absolute path, plus the file name, so a file
            // already listed moves to index 0 and does not appear twice. LoadParameterFile instead
            // matches and stores the path as passed in.
            recentParameters.RemoveAll(x => x.FileLocation == parameterFileInfo.FullName && x.Filename == parameterFileInfo.Name);
            // The firmware and module-type text are built the same way as in LoadParameterFile.
            recentParameters.Insert(0, new RecentParameterFileDataModel
            {
                FileLocation = parameterFileInfo.FullName,
                Filename = parameterFileInfo.Name,
                FW = parameterFile.Firmware == null ? string.Empty : parameterFile.Firmware.Version.ToString(),
                Moduletype = (parameterFile.Module?.ModuleType).ToCorrectedString(parameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.DataValue.ToNullableInt(), parameterFile.DeviceCode ?? parameterFile.DeviceId.ToString())
            });
            _parameterFilesService.SaveRecentParameterFiles(recentParameters);
        }        
        #endregion        
    }
}
