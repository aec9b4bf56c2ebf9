/*
 * Persists the application's settings model as an XML file through XmlDB and rebuilds it on load.
 * The file location joins AppDataPath and AppSettingsFileName, both read once in the constructor.
 * Load falls back to LoadDefaultData when the file is absent and fills in a missing linearization
 * path. On both paths it reconciles the device interface list with the serial ports present on the
 * machine before returning. Save stamps the running version before writing.
 */
using GalraVia.Business.XmlDB;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using GalraVia.Entities.FileSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Services
{
    public class SettingsService : AbstractBusinessService
    {
        private string _fileName; //name to use for the GalraVia settings file
        /// <summary>
        /// Holds CommonAppPath, the base folder under which the LIN linearization folder is
        /// combined.
        /// </summary>
        private string _linFileName;
        private DirectoryInfo _filePath; //path to use for the GalraVia settings file

        public SettingsService(IRepositoryFactory repositoryFactory, IApplicationServiceContext serviceContext)
            : base(repositoryFactory, serviceContext)
        {
            _linFileName = _serviceContext.Settings.CommonAppPath;
            _fileName = _serviceContext.Settings.AppSettingsFileName;
            _filePath = new DirectoryInfo(_serviceContext.Settings.AppDataPath);
        }

        private FileInfo FileDestination
        {
            get
            {
                // Plain string concatenation, not Path.Combine, so AppDataPath must end with a
                // separator or the name is glued onto the last folder name (C:\Data plus s.xml
                // gives C:\Datas.xml).
                return new FileInfo(_filePath + _fileName);
            }
        }

        public void Save(SettingsSaveModel settingModel)
        {
            //stamps this version, so a custom database path holds at the next start, and serializes the data to the file path
            settingModel.LastOpenedVersion = GalraVia.Shared.Settings.DefaultSetting.GetVersion().ToString();
            new XmlDB<SettingsSaveModel>(settingModel, FileDestination, null, false);
        }

        public SettingsSaveModel Load()
        {
            SettingsSaveModel settings;
            if (!FileDestination.Exists)
            {
                settings = LoadDefaultData();
            }
            else
            {
                XmlDB<SettingsSaveModel> xmldb = new XmlDB<SettingsSaveModel>(new SettingsSaveModel(), FileDestination, null, true);
                xmldb.DeserializeXMLDB();
                settings = xmldb.XmlData;
                // Files saved without a linearization path get CommonAppPath\LIN, the same value
                // LoadDefaultData uses.
                if (settings.LinearizationSavePath == null)
                {
                    settings.LinearizationSavePath = Path.Combine(_linFileName, "LIN");
                }
            }

            // Runs on both the default and the file branch, so even a fresh model lists the
            // current serial ports.
            settings.DeviceInterfaces = UpdateDeviceInterfaceList(settings.DeviceInterfaces).ToList();
            return settings;
        }

        /// <summary>
        /// Loads every row of thirteen repositories through the given unit of work and discards the
        /// results; ToList forces each query to run, so a table that cannot be read surfaces as an
        /// exception here.
        /// </summary>
        public void Test(IUnitOfWork unitOfWork)
        {
            _repositoryFactory.Create<IParameterGroupRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IArticleAllocationRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IArticleRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<ICodeTranslationRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<ICommandRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<ICommandStatementRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IConstructionRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IElectronicTypeRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IParameterRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IParameterSetRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IParameterSetStatementRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IParameterStatementRepository>(unitOfWork).GetAllUnrestricted().ToList();
            _repositoryFactory.Create<IProductPictureRepository>(unitOfWork).GetAllUnrestricted().ToList();
        }

        /// <summary>
        /// Keeps saved interfaces whose name is a current serial port or an existing file path, in
        /// saved Position order, appends newly found ports as activated, then renumbers from 1.
        /// Example: saved COM1 (position 1) and COM3 (position 2), ports COM1 and COM4 present:
        /// result is COM1=1, COM4=2, and COM3 is dropped.
        /// </summary>
        private IList<SettingDeviceInterfaceSaveDataModel> UpdateDeviceInterfaceList(IList<SettingDeviceInterfaceSaveDataModel> deviceInterfaces)
        {
            if (deviceInterfaces == null)
            {
                deviceInterfaces = new List<SettingDeviceInterfaceSaveDataModel>();
            }
            IList<string> portNames = SerialPort.GetPortNames().ToList();
            IList<SettingDeviceInterfaceSaveDataModel> deviceInterfaceUpdateList = deviceInterfaces.Where(DevI => portNames.Contains(DevI.Name) || File.Exists(DevI.Name)).OrderBy(DevI => DevI.Position).ToList();
            foreach (string name in portNames)
            {
                // Name matching uses default string equality, so it is ordinal and case-sensitive.
                if (!deviceInterfaces.Select(dI => dI.Name).Contains(name))
                {
                    deviceInterfaceUpdateList.Add(new SettingDeviceInterfaceSaveDataModel
                    {
                        Activated = true,
                        Name = name
                    });
                }
            }

            List<SettingDeviceInterfaceSaveDataModel> returnList = new List<SettingDeviceInterfaceSaveDataModel>();
            // Positions are rewritten on the kept objects themselves, following list order.
            int count = 1;
            foreach (SettingDeviceInterfaceSaveDataModel db in deviceInterfaceUpdateList)
            {
                db.Position = count;
                returnList.Add(db);
                count++;
            }

            return returnList;
        }

        /// <summary>
        /// SavePath becomes the full AppDataPath and the linearization folder CommonAppPath\LIN;
        /// every other property keeps SettingsSaveModel's defaults.
        /// </summary>
        public SettingsSaveModel LoadDefaultData()
        {
            return new SettingsSaveModel()
            {
                SavePath = _filePath.FullName,
                LinearizationSavePath = Path.Combine(_linFileName, "LIN")
            };
        }
    }
}
