/*
 * Checks the shipped device catalogue through the program's EF Core repositories, using the
 * lookups the services make. xUnit constructs the class anew for each test, so every test gets a
 * fresh factory over the catalogue from the DataTestBase helpers. The first test also builds its
 * own factory, to show that a database path saved in settings.xml wins over the configured one.
 * The Database collection keeps these tests from running in parallel with the other tests in that
 * collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using GalraVia.Data.EntityFrameworkCore.Repositories;
using GalraVia.Entities.FileSystem;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Settings;
using LanriRen.QUALARO.Data;
using Xunit;

namespace GalraVia.Tests.Data
{
    /// <summary>
    /// The shipped catalogue read through the program's repositories.
    /// </summary>
    [Collection("Database")]
    public class CatalogueTests : DataTestBase
    {
        private readonly IUnitOfWorkFactory _factory;

        public CatalogueTests()
        {
            _factory = Factory(LoadCatalogue());
        }

        [Fact]
        public void SerialTypeFromTheOverridePathComesWithGroupsParametersValidValuesCommandsAndStatements()
        {
            // Where the README puts the catalogue: settings.xml's CustomDatabaseFilePath, saved by
            // this program version; the configured connection string then goes unused.
            var model = new SettingsSaveModel { CustomDatabaseFilePath = Folder + "catalogue.db", LastOpenedVersion = DefaultSetting.GetVersion().ToString() };
            // Folder is used as a prefix for file names, so it has to end with a directory
            // separator.
            using (var writer = new StreamWriter(Folder + "settings.xml"))
            {
                // Writes settings.xml from the same SettingsSaveModel type that the settings tests
                // save through SettingsService; LastOpenedVersion carries the running program's
                // version.
                new XmlSerializer(typeof(SettingsSaveModel)).Serialize(writer, model);
            }
            var factory = Factory(Folder + "configured.db");
            // Nothing is written to configured.db, so finding DFP02 below depends on the factory
            // using the path from settings.xml.
            factory.Init();

            using (var uow = factory.Create())
            {
                var type = new ElectronicTypeRepository(uow).GetByTypeAndVersion("DFP02", "2.1");
                Assert.Equal(ModuleType.DFP02, type.ModuleType);
                Assert.NotEmpty(type.ProductPicture.Bytes);

                var groups = new ParameterGroupRepository(uow).GetParameterGroupsByVersionAndCode("DFP02", "2.1");
                Assert.Contains(groups, g => g.ControlType == ControlType.Linear);

                // ToDictionary throws on a repeated name, so this line also requires each
                // parameter name to occur only once for the type.
                var parameters = new ParameterRepository(uow).GetByCodeAndVersion("DFP02", "2.1").ToDictionary(p => p.Name);
                // The values are sorted before comparing, so repository order does not matter; P2
                // must accept exactly 0 and 1.
                Assert.Equal(new[] { 0.0, 1.0 }, parameters["P2"].ParameterValidValues.Select(v => v.Value).OrderBy(v => v));
                var current = parameters["E5"].ParameterValidStringValues.Single(v => v.Value == "I");
                // A valid string value of E5 holds the default that is set for P2, so a default
                // can point at a parameter other than the one owning the value.
                Assert.Equal(parameters["P2"].Id, current.ParameterDefaults.Single(d => d.IsSetDefault).ParameterId);
                // Bit 1 must occur once among E10's bit encodings and must list two bit values.
                Assert.Equal(2, parameters["E10"].BitEncodings.Single(b => b.BitNumber == 1).BitValues.Count);
                Assert.True(parameters["P1"].ParameterStatements.Single().HasCustomValue);
                Assert.True(parameters["S9"].IsWriteOnly);

                var commands = new CommandRepository(uow).GetByTypeAndVersion("DFP02", "2.1").ToDictionary(c => c.CommandType);
                // ToDictionary by CommandType also fails on a repeated command type; the Get
                // command is expected to be absent.
                Assert.False(commands.ContainsKey(CommandType.Get));
                // What the connect sequence sends; the service reads one answering statement of each.
                foreach (var commandType in new[] { CommandType.Calibration, CommandType.PwmParameters, CommandType.DeviceState, CommandType.Checksum,
                    CommandType.ActualTemperature, CommandType.ActualUnitRunHours, CommandType.ActualUnitRunMinutes, CommandType.ActualVoltage,
                    CommandType.ActualVoltageLoad, CommandType.ActualErrors, CommandType.TemperatureMax, CommandType.VoltageMax })
                {
                    // Indexing throws KeyNotFoundException when a listed command type is missing,
                    // so each one must be present and have statements.
                    Assert.NotEmpty(commands[commandType].Statements);
                }
                foreach (var commandType in new[] { CommandType.ArticleName, CommandType.DeviceNumber, CommandType.MaxActualTemperature,
                    CommandType.MinActualTemperature, CommandType.MaxActualInlet, CommandType.MinActualInlet, CommandType.ReadAnalogValue,
                    CommandType.ReadCalibrationDataPosition })
                {
                    // For each of these commands, exactly one statement must have an answer.
                    Assert.Single(commands[commandType].Statements, s => s.HasAnswer);
                }
                Assert.Equal("0xF1", commands[CommandType.EnterOscilloscopeMode].Statements.Single().ExpectedAnswer);
            }
        }

        [Fact]
        public void IOLinkTypeIsFoundByDeviceIdAndVendorId()
        {
            // The numbers are passed as strings built with ToString, because the repository takes
            // code and version as text.
            using (var uow = _factory.Create())
            {
                // Code = device id, version = vendor id, as ElectronicTypeService looks it up.
                var type = new ElectronicTypeRepository(uow).GetByTypeAndVersion(17767.ToString(), 291.ToString());
                Assert.Equal(ModuleType.D1FP, type.ModuleType);

                var parameters = new ParameterRepository(uow).GetByDeviceId(type.Id);
                // Single fails unless exactly one parameter carries this IOLink id, and that
                // parameter must be typed BooleanT.
                Assert.Equal(IOLinkDataTypeEnum.BooleanT, parameters.Single(p => p.IOLinkId == "V_Device_Local").IOLinkDataType);
                // Names are sorted before comparing, so exactly these nine parameters belong to
                // the type, no more and no fewer.
                Assert.Equal(new[] { "18", "23", "24", "64", "65", "66", "67", "68", "70" }, parameters.Select(p => p.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void UnknownCodeOrVersionGivesNullAndEmptyLists()
        {
            using (var uow = _factory.Create())
            {
                // An unknown version or code is expected to give null for single type lookups and
                // empty lists for commands, parameters and groups, not an exception.
                Assert.Null(new ElectronicTypeRepository(uow).GetByTypeAndVersion("DFP02", "9.9"));
                Assert.Null(new ElectronicTypeRepository(uow).GetByTypeAndVersion("XYZ", "2.1"));
                Assert.Empty(new CommandRepository(uow).GetByTypeAndVersion("DFP02", "9.9"));
                Assert.Empty(new ParameterRepository(uow).GetByCodeAndVersion("XYZ", "2.1"));
                Assert.Empty(new ParameterGroupRepository(uow).GetParameterGroupsByVersionAndCode("DFP02", "9.9"));
            }
        }

        [Fact]
        public void ParametersFilterByElectronicTypeAndTheGalraViaFlag()
        {
            using (var uow = _factory.Create())
            {
                var repository = new ParameterRepository(uow);
                Assert.Contains(repository.GetByCodeAndVersion("DFP02", "2.1"), p => p.Name == "X1");
                // X1 belongs to DFP02 2.1 but is expected to be left out by the filtered query.
                Assert.DoesNotContain(repository.GetByCodeAndVersionForGalraVia("DFP02", "2.1"), p => p.Name == "X1");

                var pcd = new ElectronicTypeRepository(uow).GetByTypeAndVersion("PCD00", "1.4");
                Assert.All(repository.GetByDeviceId(pcd.Id), p => Assert.Equal("PCD00", p.ElectronicType.Code));
                Assert.True(repository.ParameterHasOneOfNames(pcd.Parameters.First(p => p.Name == "P2").Id, new List<string> { "P1", "P2" }));
                // An empty name list is expected to give false even for an existing parameter.
                Assert.False(repository.ParameterHasOneOfNames(pcd.Parameters.First(p => p.Name == "P2").Id, new List<string>()));
            }
        }

        [Fact]
        public void GroupsAndTypesFilterByModuleTypeAndElectronicType()
        {
            using (var uow = _factory.Create())
            {
                var groups = new ParameterGroupRepository(uow);
                // Translations are sorted before comparing, so only the set of group names counts,
                // not their order.
                Assert.Equal(new[] { "General", "Ramps" }, groups.GetParameterGroupsByModuleType(ModuleType.PCD00).Select(g => g.TranslationEN).OrderBy(n => n));
                var ioLink = new ElectronicTypeRepository(uow).GetByTypeAndVersion("17767", "291");
                Assert.Equal(new[] { "Device", "Error details", "Ramps" }, groups.GetParameterGroupsByElectronicId(ioLink.Id).Select(g => g.TranslationEN).OrderBy(n => n));

                var types = new ElectronicTypeRepository(uow);
                Assert.Equal("DFP02", types.GetByModuleType(ModuleType.DFP02).Single().Code);
                // A module type with no electronic types gives an empty list, not null.
                Assert.Empty(types.GetByModuleType(ModuleType.Pis));
                Assert.Equal(ModuleType.PCD00, types.GetByDeviceCode("PCD00").Single().ModuleType);
            }
        }

        [Fact]
        public void CustomerAreaIsFoundThroughItsParametersAndHoldsTheSha1OfItsPassword()
        {
            using (var uow = _factory.Create())
            {
                var setpoint = new ParameterRepository(uow).GetByCodeAndVersion("DFP02", "2.1").Single(p => p.Name == "P1");
                // The second id is only the number after P1's id, and one area is expected for the
                // pair. Since the next assertion finds none for that id alone, the area is reached
                // through P1.
                var area = new CustomerAreaRepository(uow).GetByParameterIds(new List<long> { setpoint.Id, setpoint.Id + 1 }).Single();
                // The password dialog's comparison: SHA-1 of the ASCII text in BitConverter form.
                Assert.Equal(BitConverter.ToString(SHA1.HashData(Encoding.ASCII.GetBytes("Kunde2026"))), area.Password);
                Assert.Empty(new CustomerAreaRepository(uow).GetByParameterIds(new List<long> { setpoint.Id + 1 }));
            }
        }

        [Fact]
        public void DeviceIdGroupsTextsAndErrorReactions()
        {
            using (var uow = _factory.Create())
            {
                var deviceIds = new DeviceIdEntryRepository(uow);
                Assert.True(deviceIds.DeviceIdsAreCompatible(17767, 17768));
                Assert.False(deviceIds.DeviceIdsAreCompatible(17767, 4711));
                // The test expects false even for the same id given twice, so matching ids alone
                // do not make them compatible.
                Assert.False(deviceIds.DeviceIdsAreCompatible(4711, 4711));
                Assert.Equal("D1FP", deviceIds.GetDeviceIdGroupName(17768));
                // A null id is expected to give a null group name instead of throwing.
                Assert.Null(deviceIds.GetDeviceIdGroupName(null));

                // The program-wide translations are expected to carry no electronic type; the next
                // line checks one of them and its German text.
                Assert.All(new CodeTranslationRepository(uow).GetGalraViaTranslations(), t => Assert.Null(t.ElectronicType));
                Assert.Contains(new CodeTranslationRepository(uow).GetGalraViaTranslations(), t => t.Key == "ParameterListTabTitle" && t.TranslationDE == "Parameterliste");

                var codes = new ErrorReactionRepository(uow).GetAll().Select(e => e.ErrorCode).ToList();
                // Comparing the codes with a sorted copy checks that GetAll returns the error
                // reactions in ascending error-code order.
                Assert.Equal(codes.OrderBy(c => c), codes);
            }
        }
    }
}
