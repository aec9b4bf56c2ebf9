using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalraVia.Business.Hardware.Interfaces;
using GalraVia.Hardware.Interfaces;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;
using Microsoft.Data.Sqlite;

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
    /// The shipped device catalogue (012_GalraViaData/catalogue/catalogue.sql) in an in-memory
    /// database, read the way the facade hands it to the service: the electronic type as
    /// ElectronicTypeModel and its commands as CommandModels (as CommandService and the 015
    /// statement mapping build them).
    /// </summary>
    internal static class Catalogue
    {
        public static readonly string Root = FindRoot();
        private static readonly SqliteConnection _connection = Open();

        private static string FindRoot()
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(directory.FullName, "stubs", "serial-device")))
            {
                directory = directory.Parent;
            }

            return directory.FullName;
        }

        private static SqliteConnection Open()
        {
            var connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            using (var command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(Path.Combine(Root, "012_GalraViaData", "catalogue", "catalogue.sql"));
                command.ExecuteNonQuery();
            }

            return connection;
        }

        private static List<Dictionary<string, object>> Query(string sql, params object[] values)
        {
            lock (_connection)
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandText = sql;
                    for (int i = 0; i < values.Length; i++)
                    {
                        command.Parameters.AddWithValue("$" + i, values[i]);
                    }

                    var rows = new List<Dictionary<string, object>>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            rows.Add(Enumerable.Range(0, reader.FieldCount).ToDictionary(reader.GetName, i => reader.IsDBNull(i) ? null : reader.GetValue(i)));
                        }
                    }

                    return rows;
                }
            }
        }

        public static IElectronicType GetElectronicType(string code, string version)
        {
            var row = Query("SELECT * FROM ElectronicType WHERE Code = $0 AND Version = $1", code, version).SingleOrDefault();
            if (row == null)
            {
                return null;
            }

            var model = new ElectronicTypeModel { Id = (long)row["Id"], ModuleType = (ModuleType)(long)row["ModuleType"] };
            foreach (var property in typeof(ElectronicTypeModel).GetProperties().Where(x => x.PropertyType == typeof(bool) || x.PropertyType == typeof(int)))
            {
                var value = (long)row[property.Name];
                property.SetValue(model, property.PropertyType == typeof(bool) ? (object)(value != 0) : (int)value);
            }

            return model;
        }

        public static IDictionary<CommandType, ICommand> GetElectronicTypeCommands(string code, string version)
        {
            var commands = new Dictionary<CommandType, ICommand>
            {
                [CommandType.Get] = new CommandModel
                {
                    Statements = Query("SELECT p.Name FROM Parameter p JOIN ElectronicType e ON e.Id = p.ElectronicType_Id WHERE e.Code = $0 AND e.Version = $1", code, version)
                        .Select(x => new StatementModel((string)x["Name"])).ToList()
                }
            };

            var statements = Query("SELECT c.CommandType, s.* FROM Command c JOIN ElectronicType e ON e.Id = c.ElectronicType_Id " +
                "JOIN CommandStatement s ON s.CommandId = c.Id WHERE e.Code = $0 AND e.Version = $1 ORDER BY c.Id, s.\"Order\"", code, version);
            foreach (var group in statements.GroupBy(x => (CommandType)(long)x["CommandType"]))
            {
                commands.Add(group.Key, new CommandModel { Statements = group.Select(ToStatement).ToList() });
            }

            return commands;
        }

        public static long GetParameterId(string code, string name)
        {
            return (long)Query("SELECT p.Id FROM Parameter p JOIN ElectronicType e ON e.Id = p.ElectronicType_Id WHERE e.Code = $0 AND p.Name = $1", code, name).Single()["Id"];
        }

        public static IList<IStatement> GetParameterStatements(long parameterId)
        {
            return Query("SELECT * FROM ParameterStatement WHERE ParameterId = $0 ORDER BY \"Order\"", parameterId).Select(ToStatement).ToList();
        }

        /// <summary>
        /// As the 015 StatementProfile maps a stored statement (AutoMapper writes the non-public
        /// setters the same way).
        /// </summary>
        private static IStatement ToStatement(Dictionary<string, object> row)
        {
            var statement = new StatementModel((string)row["Parameter"]);
            var waitTime = (long?)row["WaitTime"] ?? 0;
            var values = new Dictionary<string, object>
            {
                ["Value"] = row["Value"],
                ["HasAnswer"] = (long)row["HasAnswer"] != 0,
                ["HasExpectedResult"] = row["ExpectedAnswer"] != null,
                ["ExpectedResult"] = row["ExpectedAnswer"],
                ["HasSleepInterval"] = waitTime > 0,
                ["SleepInterval"] = (int)waitTime,
                ["HasAnyResponse"] = (long)row["HasAnswer"] != 0,
                ["HasCustomValue"] = (long)row["HasCustomValue"] != 0
            };
            foreach (var value in values)
            {
                typeof(StatementModel).GetProperty(value.Key).SetValue(statement, value.Value);
            }

            return statement;
        }
    }
}
