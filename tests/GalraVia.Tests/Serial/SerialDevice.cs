using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AutoMapper;
using GalraVia.Business;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Mappings;
using GalraVia.Entities.FileSystem;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using GalraVia.Tests.Business;
using LanriRen.QUALARO.Data;
using Microsoft.Data.Sqlite;
using Xunit;

namespace GalraVia.Tests.Serial
{
    /// <summary>
    /// The serial valve stand-in (stubs/serial-device) on its own pseudo-terminal; without a type
    /// the line stays silent (a port with no device).
    /// </summary>
    internal sealed class SerialDevice : IDisposable
    {
        private readonly Process _process;

        public SerialDevice(string type, string eeprom = null, string fault = "0")
        {
            var arguments = $"\"{Path.Combine(Catalogue.Root, "stubs", "serial-device", "serial_device.py")}\" --fault {fault}";
            if (type != null)
            {
                arguments += $" --type {type}";
            }

            if (eeprom != null)
            {
                arguments += $" --eeprom \"{eeprom}\"";
            }

            _process = Process.Start(new ProcessStartInfo("python3", arguments)
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            Port = _process.StandardOutput.ReadLine();
        }

        public string Port { get; }

        public void Dispose()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(5000))
            {
                _process.Kill();
            }

            _process.Dispose();
        }
    }

    /// <summary>
    /// The shipped device catalogue (GalraVia.Data/catalogue/catalogue.sql) in the database of
    /// a kernel from GalraVia.Business.BusinessModule, handed to the service as the facade does:
    /// the electronic type mapped to ElectronicTypeModel, the commands from CommandService, a
    /// parameter's write statements mapped to StatementModels, with the facade layer's mapping
    /// profiles. One for all serial tests.
    /// </summary>
    public sealed class Catalogue : IDisposable
    {
        private readonly BusinessKernel _kernel = new BusinessKernel();
        private readonly IMapper _mapper = new MapperConfiguration(x =>
        {
            x.AddProfile<ElectronicTypeProfile>();
            x.AddProfile<StatementProfile>();
            x.AddProfile<CommandStatementProfile>();
            x.AddProfile<ParameterStatementProfile>();
        }).CreateMapper();

        public Catalogue()
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(_kernel.Folder, "GalraVia.db")))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(Path.Combine(Root, "GalraVia.Data", "catalogue", "catalogue.sql"));
                    command.ExecuteNonQuery();
                }
            }
        }

        public static string Root { get; } = FindRoot();

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs", "serial-device")))
            {
                directory = directory.Parent;
            }

            return directory.FullName;
        }

        private T Read<T>(Func<IUnitOfWork, T> read)
        {
            using (var unitOfWork = _kernel.Get<IUnitOfWorkFactory>().Create())
            {
                return read(unitOfWork);
            }
        }

        public IElectronicType GetElectronicType(string type, string version)
        {
            return Read(x => _mapper.Map<ElectronicTypeModel>(_kernel.Get<ElectronicTypeService>().GetElectronicType(x, type, version)));
        }

        public IDictionary<CommandType, ICommand> GetElectronicTypeCommands(string type, string version)
        {
            var service = new CommandService(_kernel.Get<IRepositoryFactory>(), _kernel.Get<IApplicationServiceContext>(), _mapper);
            return Read(x => service.GetElectronicTypeCommands(x, type, version, false));
        }

        /// <summary>
        /// The id of a parameter of the type and its write statements, in their order.
        /// </summary>
        public (long Id, IList<IStatement> Statements) GetParameter(string type, string version, string name)
        {
            return Read(x =>
            {
                var parameter = _kernel.Get<ElectronicTypeService>().GetElectronicType(x, type, version).Parameters.Single(p => p.Name == name);
                return (parameter.Id, (IList<IStatement>)parameter.ParameterStatements.OrderBy(s => s.Order).Select(s => (IStatement)_mapper.Map<StatementModel>(s)).ToList());
            });
        }

        /// <summary>
        /// Names the port in settings.xml as the one activated device interface and returns the
        /// ports the facade searches: the activated interfaces SettingsService loads, in order.
        /// </summary>
        public List<string> SearchPorts(string port)
        {
            var settingsService = _kernel.Get<SettingsService>();
            var settings = settingsService.Load();
            settings.DeviceInterfaces.ForEach(x => x.Activated = false);
            settings.DeviceInterfaces.Add(new SettingDeviceInterfaceSaveDataModel { Activated = true, Name = port });
            settingsService.Save(settings);

            return settingsService.Load().DeviceInterfaces.Where(x => x.Activated).OrderBy(x => x.Position).Select(x => x.Name).ToList();
        }

        public void Dispose()
        {
            _kernel.Dispose();
        }
    }

    [CollectionDefinition("SerialDevice")]
    public class SerialDeviceCollection : ICollectionFixture<Catalogue>
    {
    }
}
