/*
 * Holds several small services. Most derive from AbstractBusinessService and build a repository
 * from _repositoryFactory bound to the caller's unit of work, then pass the query through, so
 * results are tied to that unit of work. OscilloscopeDataService writes captured channel rows to a
 * semicolon-separated text file. ParameterFilesService keeps a most-recently-used list of
 * parameter files as XML in the app data folder, and reads parameter files either as XML or as
 * key=value lines chosen by extension. CommandService builds a dictionary of commands per
 * CommandType, with a Get command made from the parameter names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using AutoMapper;
using NLog;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using GalraVia.Entities.FileSystem;
using GalraVia.Hardware.Models;
using GalraVia.Models;
using GalraVia.Shared;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Services
{
    /// <summary>
    /// Holds no state and does not use the repository base class, so it can be created directly.
    /// </summary>
    public class OscilloscopeDataService
    {
        /// <summary>
        /// Overwrites the file at safePath with one header line and then one line per row, five
        /// semicolon-separated fields each. A channel without a value becomes an empty field, so
        /// the column count stays fixed: a row with only Channel1 set gives "time;value;;;".
        /// ToLongTimeString drops the date and follows the current culture's time format.
        /// </summary>
        public void SaveData(List<OscilloscopeDataRow> oscilloscopeDataRows, string safePath,
            OscilloscopeHeaderRow titleModel)
        {
            try
            {
                var file = new FileInfo(safePath);

                using (var writer = new StreamWriter(safePath, false))
                {
                    writer.WriteLine("timestamp;" + titleModel.Channel1Name + ";" + titleModel.Channel2Name + ";" +
                                     titleModel.Channel3Name + ";" + titleModel.Channel4Name);

                    foreach (var dataRow in oscilloscopeDataRows)
                    {
                        writer.WriteLine(dataRow.timestamp.ToLongTimeString() + ";" +
                                         (dataRow.Channel1.HasValue ? dataRow.Channel1.Value.ToString() : "") + ";" +
                                         (dataRow.Channel2.HasValue ? dataRow.Channel2.Value.ToString() : "") + ";" +
                                         (dataRow.Channel3.HasValue ? dataRow.Channel3.Value.ToString() : "") + ";" +
                                         (dataRow.Channel4.HasValue ? dataRow.Channel4.Value.ToString() : ""));
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure to open or write the file reaches the caller; by then the using
                // block has already closed the writer.
                throw e;
            }
        }
    }

    /// <summary>
    /// The three overloads differ only in the key used to look up groups: module type, electronic
    /// id, or module code plus version.
    /// </summary>
    public class ParameterGroupsService : AbstractBusinessService
    {
        #region Constructor

        public ParameterGroupsService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        #endregion

        #region Public Methods

        public IList<ParameterGroup> GetParameterGroups(IUnitOfWork uow, ModuleType moduleType)
        {
            var parameterGroupRepository = _repositoryFactory.Create<IParameterGroupRepository>(uow);
            return parameterGroupRepository.GetParameterGroupsByModuleType(moduleType);
        }

        public IList<ParameterGroup> GetParameterGroups(IUnitOfWork uow, long electronicId)
        {
            var parameterGroupRepository = _repositoryFactory.Create<IParameterGroupRepository>(uow);
            return parameterGroupRepository.GetParameterGroupsByElectronicId(electronicId);
        }

        public IList<ParameterGroup> GetParameterGroups(IUnitOfWork uow, string moduleCode, string moduleVersion)
        {
            var parameterGroupRepository = _repositoryFactory.Create<IParameterGroupRepository>(uow);
            return parameterGroupRepository.GetParameterGroupsByVersionAndCode(moduleCode, moduleVersion);
        }

        #endregion
    }

    /// <summary>
    /// Reads and writes parameter files and keeps the recent-files list that goes with them. Every
    /// change to that list is a full load, modify and rewrite of one XML file.
    /// </summary>
    public class ParameterFilesService : AbstractBusinessService
    {
        #region Private Fields

        /// <summary>
        /// The XML file holding the recent-files list. It is shared by every method here and
        /// refreshed before existence checks.
        /// </summary>
        private FileInfo _fileDestination;

        #endregion

        #region Constructor

        public ParameterFilesService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
            // The path is built by plain string concatenation, so AppDataPath must end with a
            // separator for the file to sit inside that folder. Creating the directory here lets
            // later writes succeed without further checks; it does nothing if the directory
            // already exists.
            _fileDestination = new FileInfo(_serviceContext.Settings.AppDataPath + _serviceContext.Settings.AppRecentParameterFileName);
            _fileDestination.Directory.Create();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the whole file with the given list. Every caller in this class passes a
        /// List&lt;RecentParameterFileDataModel&gt;, which matches the serializer's declared type.
        /// </summary>
        public void SaveRecentParameterFiles(IList<RecentParameterFileDataModel> parameterFiles)
        {
            var xmlSerializer =
                new XmlSerializer(typeof(List<RecentParameterFileDataModel>));
            TextWriter writer = new StreamWriter(_fileDestination.FullName);
            xmlSerializer.Serialize(writer, parameterFiles);
            writer.Close();
        }

        /// <summary>
        /// Entries are matched by exact, case-sensitive FileLocation, so a path that differs only
        /// in case stays in the list.
        /// </summary>
        public void DeleteRecentParameterFile(string recentParameterFilePath)
        {
            var currentList = LoadRecentParameterFiles().ToList();
            currentList.RemoveAll(x => x.FileLocation == recentParameterFilePath);
            SaveRecentParameterFiles(currentList);
        }

        /// <summary>
        /// Keeps the list most-recent-first, without duplicates by FileLocation, and at most six
        /// entries long. A new path added to a full list of six makes seven after the insert, and
        /// the oldest is cut off. A path already at position three is removed and reinserted at the
        /// front, so the count stays six.
        /// </summary>
        public void UpdateRecentParameterFiles(RecentParameterFileDataModel recentParameterFile)
        {
            var currentList = LoadRecentParameterFiles().ToList();
            var maximumListLength = 6;
            //remove old filenames that refer to the same parameterfile
            currentList.RemoveAll(x => x.FileLocation == recentParameterFile.FileLocation);
            currentList.Insert(0, recentParameterFile);
            if (currentList.Count > maximumListLength)
            {
                currentList = currentList.Take(maximumListLength).ToList();
            }

            SaveRecentParameterFiles(currentList);
        }

        /// <summary>
        /// A missing file is first written as an empty list, so deserialization always has a file
        /// to read. The result is empty rather than null in that case.
        /// </summary>
        public IList<RecentParameterFileDataModel> LoadRecentParameterFiles()
        {
            var serializer = new XmlSerializer(typeof(List<RecentParameterFileDataModel>));
            // FileInfo caches Exists from construction or the last refresh, so without this a file
            // created or deleted since then would be misreported.
            _fileDestination.Refresh();
            if (!_fileDestination.Exists)
            {
                SaveRecentParameterFiles(new List<RecentParameterFileDataModel>());
            }

            StreamReader reader = new StreamReader(_fileDestination.FullName);
            // The cast holds because the serializer was built for
            // List<RecentParameterFileDataModel>.
            var returnVal = (IList<RecentParameterFileDataModel>) serializer.Deserialize(reader);
            reader.Close();
            return returnVal;
        }

        /// <summary>
        /// Picks the reader by extension with a case-sensitive match. ".pxd" uses the line-based
        /// reader, ".pxdx" uses XML, and anything else, including ".PXD", returns null. On success
        /// Filename is set to the full path, so a later SaveParameterFile writes back to where the
        /// file came from.
        /// </summary>
        public ParameterFileDataModel LoadParameterFile(FileInfo parameterFileInfo)
        {
            ParameterFileDataModel returnVal = null;
           
            switch (parameterFileInfo.Extension)
            {
                case ".pxd":
                    returnVal = ReadObsoleteFile(parameterFileInfo);
                    break;
                case ".pxdx":
                    returnVal = ReadParameterFile(parameterFileInfo);
                    break;
            }

            if(returnVal != null)
            returnVal.Filename = parameterFileInfo.FullName;
            return returnVal;
        }

        /// <summary>
        /// Only ".linx" files are read, and they go through the same XML reader as ".pxdx"; any
        /// other extension returns null.
        /// </summary>
        public ParameterFileDataModel LoadLinearizationFile(FileInfo parameterFileInfo)
        {
            ParameterFileDataModel returnVal = null;
            if (parameterFileInfo.Extension == ".linx")
            {
                returnVal = ReadParameterFile(parameterFileInfo);
            }
            if (returnVal != null)
                returnVal.Filename = parameterFileInfo.FullName;
            return returnVal;
        }


        /// <summary>
        /// Serializes the model to its own Filename, overwriting any existing file, then by default
        /// moves that file to the front of the recent list. Filename must therefore be set, as
        /// LoadParameterFile does.
        /// </summary>
        public void SaveParameterFile(ParameterFileDataModel parameterFile, bool updateRecentParameterFiles = true)
        {
            // The root element name is set explicitly instead of being taken from the type.
            var serializer = new XmlSerializer(typeof(ParameterFileDataModel), new XmlRootAttribute{ElementName = "ParameterFileDataModel"});
            TextWriter writer = new StreamWriter(parameterFile.Filename);
            serializer.Serialize(writer, parameterFile);
            writer.Close();
            var fileInfo = new FileInfo(parameterFile.Filename);
            // Builds the display text for the recent list. Without a module type it is "No
            // Module". Otherwise ToCorrectedString gets the value of the "A2" parameter converted
            // by ToNullableInt (null when no such parameter exists) and DeviceCode, or DeviceId as
            // text when DeviceCode is null. Parameters must be non-null whenever Moduletype is
            // set.
            string moduleTypeText = parameterFile.Moduletype != null
                ? ((ModuleType?) parameterFile.Moduletype).ToCorrectedString(
                    parameterFile.Parameters.FirstOrDefault(x => x.ParameterKey == "A2")?.ParameterValue
                    .ToNullableInt(), parameterFile.DeviceCode ?? parameterFile.DeviceId.ToString())
                : "No Module";
            if (updateRecentParameterFiles)
            {
                UpdateRecentParameterFiles(new RecentParameterFileDataModel
                {
                    FileLocation = fileInfo.FullName,
                    Filename = fileInfo.Name,
                    FW = parameterFile.FW,
                    Moduletype = moduleTypeText
                });
            }
        }


        /// <summary>
        /// A missing file throws, while a file that exists but cannot be deserialized is logged and
        /// returns null. Callers therefore see two different failure modes.
        /// </summary>
        public ParameterFileDataModel ReadParameterFile(FileInfo parameterFilePath)
        {
            var serializer = new XmlSerializer((typeof(ParameterFileDataModel)));
            if (!parameterFilePath.Exists)
            {
                throw new Exception("The parameterfile does not exist");
            }

            ParameterFileDataModel returnModel;
            try
            {
                using (StreamReader reader = new StreamReader(parameterFilePath.FullName))
                {
                    returnModel = (ParameterFileDataModel) serializer.Deserialize(reader);
                }
            }
            catch
            {
                returnModel = null;
                LogManager.GetCurrentClassLogger().Error(
                    new Exception(
                        $"The parameterfile @ {parameterFilePath.Directory}/{parameterFilePath.FullName} is not compatible."));
            }

            return returnModel;
        }

        /// <summary>
        /// Parses the line-based format. Unlike ReadParameterFile, a missing path is logged and
        /// returns null instead of throwing.
        /// </summary>
        public ParameterFileDataModel ReadObsoleteFile(FileInfo parameterFilePath)
        {
            var logger = LogManager.GetCurrentClassLogger();
            ParameterFileDataModel returnModel = null;

            if (!parameterFilePath.Exists)
            {
                logger.Error(new Exception(string.Format("The path for the parameterfile: {0} does not exist.",
                    parameterFilePath)));
            }
            else
            {
                var allLines = new List<string>();
                //read parameterfile
                using (StreamReader streamReader = new StreamReader(parameterFilePath.FullName))
                {
                    string line;
                    // The whole file is buffered first, so the reader is closed before any parsing
                    // happens.
                    while ((line = streamReader.ReadLine()) != null)
                    {
                        allLines.Add(line);
                    }
                }

                //convert into parameterDataPairs
                returnModel = new ParameterFileDataModel();
                returnModel.Filename = parameterFilePath.FullName;
                var parameterDataPairs = new List<ParameterDataPair>();

                foreach (var line in allLines)
                {
                    // Only lines with exactly one '=' are used. "a=b=c" splits into three parts
                    // and an empty line into one, so both are logged as warnings and skipped.
                    var pair = line.Split('=');
                    if (pair.Length == 2)
                    {
                        // Keys starting with "bez" in any case never become parameters. Only the
                        // exact key "bez1" sets DeviceCode, and a later "bez1" line overwrites an
                        // earlier one; "BEZ2=x" is simply dropped.
                        if (pair[0].StartsWith("bez", StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (pair[0] == "bez1")
                            {
                                returnModel.DeviceCode = pair[1];
                            }
                        }
                        else
                        {
                            parameterDataPairs.Add(new ParameterDataPair
                            {
                                ParameterKey = pair[0],
                                ParameterValue = pair[1]
                            });
                        }
                    }
                    else
                    {
                        logger.Warn($"A line from the read datafile was not readable as property.\n The Line:\n {line}");
                    }
                }

                returnModel.Parameters = parameterDataPairs;
                // A file without a "bez1" line yields null even if parameters were parsed.
                if (returnModel.DeviceCode == null)
                    returnModel = null;
            }

            return returnModel;
        }

        public void DeleteAllRecentParameterFiles()
        {
            SaveRecentParameterFiles(new List<RecentParameterFileDataModel>());
        }

        #endregion
    }

    /// <summary>
    /// Turns stored command definitions for an electronic type and version into ICommand objects
    /// keyed by CommandType.
    /// </summary>
    public class CommandService : AbstractBusinessService
    {
        #region Private Fields

        private readonly IMapper _mapper;

        #endregion

        #region Constructor

        public CommandService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext,
            IMapper mapper)
            : base(repositoryFactory, serviceContext)
        {
            _mapper = mapper;
        }

        #endregion


        /// <summary>
        /// Reads the commands for the given version from db and maps them to iCommands
        /// </summary>
        public IDictionary<CommandType, ICommand> GetElectronicTypeCommands(IUnitOfWork uow, string type, string version,
            bool isIOLink)
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so the repository must
            // not return a command of type Get or two commands with the same CommandType.
            var returnCommands = new Dictionary<CommandType, ICommand>();
            //load the parameters from parameter repository as GET Command
            var parameters = _repositoryFactory
                .Create<IParameterRepository>(uow)
                .GetByCodeAndVersion(type, version);

            // The Get command has one statement per parameter name, in the order the parameter
            // repository returns them.
            var getCommand = new CommandModel
            {
                Statements = parameters.Select(x => new StatementModel(x.Name)).ToList()
            };
            returnCommands.Add(CommandType.Get, getCommand);

            //get all commands for current electronicType from the repository
            var commandRepository = _repositoryFactory.Create<ICommandRepository>(uow);
            var commands = commandRepository.GetByTypeAndVersion(type, version);


            //convert the datamodel to the ServiceApi format
            foreach (var command in commands)
            {
                // Statements are sorted by their Order value before mapping, so the execution
                // order does not depend on how the database returns them.
                var convertedCommand = new CommandModel
                {
                    Statements = _mapper
                        .Map<IList<StatementModel>>(command.Statements
                            .OrderBy(x => x.Order)
                        )
                };
                returnCommands.Add(command.CommandType, convertedCommand);
            }

            return returnCommands;
        }
    }

    /// <summary>
    /// Queries over electronic types and device id entries; no result is cached between calls.
    /// </summary>
    public class ElectronicTypeService : AbstractBusinessService
    {
        #region Constructor

        public ElectronicTypeService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        #endregion

        #region Public Methods

        public ElectronicType GetElectronicType(IUnitOfWork uow, string type, string version)
        {
            var electronicTypeRepository = _repositoryFactory.Create<IElectronicTypeRepository>(uow);

            return electronicTypeRepository.GetByTypeAndVersion(type, version);
        }

        public string GetDeviceCodeByModuleType(IUnitOfWork uow, ModuleType? moduleType)
        {
            var electronicTypeRepository = _repositoryFactory.Create<IElectronicTypeRepository>(uow);
            // Takes the Code of the first match, or null when no electronic type has this module
            // type.
            return electronicTypeRepository.GetByModuleType(moduleType).FirstOrDefault()?.Code;
        }

        public ModuleType? GetModuleTypeByDeviceCode(IUnitOfWork uow, string deviceCode)
        {
            var electronicTypeRepository = _repositoryFactory.Create<IElectronicTypeRepository>(uow);
            var electronicTypes = electronicTypeRepository.GetByDeviceCode(deviceCode);
            // When several electronic types share the device code, the one with the highest
            // ModuleType value wins; no match gives null. Each match's ModuleType must have a
            // value, because .Value is read while sorting.
            return electronicTypes.Select(et => et.ModuleType).OrderByDescending(x => x.Value).FirstOrDefault();
        }

        public ModuleType? GetModuleTypeByVendorIdAndDeviceId(IUnitOfWork uow, int deviceId, int vendorId)
        {
            var electronicTypeRepository = _repositoryFactory.Create<IElectronicTypeRepository>(uow);
            // deviceId is passed as the type and vendorId as the version, both as decimal strings;
            // when nothing matches, the null-conditional gives null.
            var electronicTypes = electronicTypeRepository.GetByTypeAndVersion(deviceId.ToString(), vendorId.ToString());
            return electronicTypes?.ModuleType;
        }


        /// <summary>
        /// A null id returns null without creating a repository.
        /// </summary>
        public ElectronicType LoadElectronicType(IUnitOfWork uow, long? electronicTypeId)
        {
            if (!electronicTypeId.HasValue)
                return null;
            var repo = _repositoryFactory.Create<IElectronicTypeRepository>(uow);
            return repo.GetById(electronicTypeId.Value);
        }

        /// <summary>
        /// Serves as a Helper to List all compatible firmwares for a given electronic type
        /// </summary>
        public List<string> GetCompatibleFirmwares(IUnitOfWork uow, ModuleType? moduleType)
        {
            var electronicTypeRepository = _repositoryFactory.Create<IElectronicTypeRepository>(uow);
            if (moduleType != null)
            {
                var electronicTypes = electronicTypeRepository.GetByModuleType(moduleType.Value).ToList();
                // The versions are de-duplicated, so several electronic types sharing one firmware
                // version add a single entry.
                return electronicTypeRepository.GetByModuleType(moduleType.Value)
                    .Select(x => x.Version).Distinct().ToList();
            }
            return new List<string>();
        }

        /// <summary>
        /// Serves as a helper method to determine if two deviceIds are compatible via the device id entries
        /// </summary>
        public bool DeviceIdsAreCompatible(IUnitOfWork uow, int deviceId1, int deviceId2)
        {
            var electronicTypeRepository =
                _repositoryFactory.Create<IDeviceIdEntryRepository>(uow);
            return electronicTypeRepository.DeviceIdsAreCompatible(deviceId1, deviceId2);
        }


        /// <summary>
        /// Returns the FriendlyName of the Id that describes a grouping of deviceIds 
        /// </summary>
        /// <param name="deviceId">deviceId of a module</param>
        public string GetDeviceIdGroupName(IUnitOfWork uow, int? deviceId)
        {
           // A null deviceId is passed through unchanged; how it is handled is up to the
           // repository.
           var repo  = _repositoryFactory.Create<IDeviceIdEntryRepository>(uow);
           return repo.GetDeviceIdGroupName(deviceId);
        }

        #endregion
    }

    /// <summary>
    /// Read-only access to the full list of error reactions.
    /// </summary>
    public class ErrorReactionService : AbstractBusinessService
    {
        #region Constructor

        public ErrorReactionService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        #endregion

        #region Public Methods

        public List<ErrorReaction> GetAll(IUnitOfWork uow)
        {
            return _repositoryFactory.Create<IErrorReactionRepository>(uow).GetAll();
        }

        #endregion
    }

    /// <summary>
    /// Thin wrappers over the parameter repository; each call creates a new repository on the given
    /// unit of work.
    /// </summary>
    public class ParameterService : AbstractBusinessService
    {
        #region Constructor

        public ParameterService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        #endregion

        #region Public Methods

        public Parameter GetById(IUnitOfWork uow, long id)
        {
            var parameterRepository = _repositoryFactory.Create<IParameterRepository>(uow);
            return parameterRepository.GetById(id);
        }

        public IList<Parameter> GetParametersByDeviceCodeAndFirmware(IUnitOfWork uow, string deviceCode, string firmware)
        {
            return _repositoryFactory.Create<IParameterRepository>(uow).GetByCodeAndVersion(deviceCode, firmware);
        }


        public IList<Parameter> GetParametersByDeviceId(IUnitOfWork uow, long deviceId)
        {
            return _repositoryFactory.Create<IParameterRepository>(uow).GetByDeviceId(deviceId);
        }

        /// <summary>
        /// Takes the same inputs as GetParametersByDeviceCodeAndFirmware but calls a separate
        /// repository query.
        /// </summary>
        public IList<Parameter> GetParametersByDeviceCodeAndFirmwareForGalraVia(IUnitOfWork uow, string deviceCode,
            string firmware)
        {
            return _repositoryFactory.Create<IParameterRepository>(uow)
                .GetByCodeAndVersionForGalraVia(deviceCode, firmware);
        }

        public bool ParameterHasOneOfNames(IUnitOfWork uow, long id, List<string> list)
        {
            return _repositoryFactory.Create<IParameterRepository>(uow).ParameterHasOneOfNames(id, list);
        }

        #endregion
    }

    /// <summary>
    /// Loads a single parameter set by its id through the repository bound to the given unit of
    /// work.
    /// </summary>
    public class ParameterSetService : AbstractBusinessService
    {
        #region Constructor

        public ParameterSetService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
        }

        #endregion

        #region Public Methods

        public ParameterSet GetById(IUnitOfWork uow, long parameterSetId)
        {
            return _repositoryFactory.Create<IParameterSetRepository>(uow).GetById(parameterSetId);
        }

        #endregion
    }
}
