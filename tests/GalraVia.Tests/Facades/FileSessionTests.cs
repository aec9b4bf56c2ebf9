/*
 * Runs the offline jobs on parameter files inside one program session built by FacadeSession, with
 * the shipped catalogue as the database. A file is created with StateMachine.CreateParameterFile,
 * which also makes it the state machine's open file. A facade from Get then acts on it, and the
 * result is checked on the model or by reading the written file back. Reopening follows the
 * program's order: ReadParameterFileContents, then FillParametersByDB to match the values to the
 * catalogue, then LoadParameterFile. The Facades collection runs these tests one at a time,
 * because the facades keep static state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using Xunit;

namespace GalraVia.Tests.Facades
{
    /// <summary>
    /// The offline jobs on parameter files through the facades and the state machine of one
    /// session, with the shipped catalogue.
    /// </summary>
    [Collection("Facades")]
    public class FileSessionTests : FacadeSession
    {
        /// <summary>
        /// Only Version is set; it is the DFP02 firmware the catalogue offers here.
        /// </summary>
        private static readonly Firmware Dfp02Firmware = new Firmware { Version = new Version(2, 1) };

        /// <summary>
        /// Single throws when the name is missing or appears twice. The invariant culture keeps the
        /// text independent of the thread culture, so a value of 300d reads "300".
        /// </summary>
        private string ValueOf(ParameterFile file, string name)
        {
            return Convert.ToString(file.Parameters.Single(x => x.Name == name).DataValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The file lives in the test folder. Nothing is written to disk until a facade saves it.
        /// </summary>
        private ParameterFile NewDfp02File(string name)
        {
            return StateMachine.CreateParameterFile("DFP02", Dfp02Firmware, new FileInfo(Path.Combine(Folder, name)));
        }

        /// <summary>
        /// MainScreenViewModel's licence: read at every start, saved on accept or decline.
        /// </summary>
        [Fact]
        public void LicenceIsNotAcceptedUntilTheUserAcceptsAndStaysAsChosen()
        {
            var facade = Get<IMainWindowFacade>();
            // In a new session's settings, the licence starts as not accepted.
            Assert.False(facade.GetIsLicenseAgreementAccept());

            facade.SetIsLicenseAgreementAccept(true);
            Assert.True(Get<IMainWindowFacade>().GetIsLicenseAgreementAccept());

            // A decline after an accept is stored as false, not kept at the earlier accept.
            facade.SetIsLicenseAgreementAccept(false);
            Assert.False(Get<IMainWindowFacade>().GetIsLicenseAgreementAccept());
        }

        [Fact]
        public void NewFileForAChosenDeviceCodeAndFirmwareHoldsTheCatalogueDefaults()
        {
            var chooser = Get<INewParameterFileFacade>();
            var model = chooser.GetInitialModel();
            // This is the new-file dialog's order: the module type is found from the device code,
            // then its compatible firmwares are filled into the model.
            var module = model.ModuleTypes.Single(x => x.ModuleType == chooser.GetModuleTypeByDeviceCode("PCD00"));
            chooser.SetCompatibleFirmwares(model, module);

            // Single requires the catalogue to offer exactly one firmware for PCD00, which the
            // next assertion shows to be 1.4.
            var file = StateMachine.CreateParameterFile("PCD00", model.CompatibleFirmwares.Single(), new FileInfo(Path.Combine(Folder, "new.pxdx")));

            Assert.Same(file, StateMachine.ParameterFile);
            // The file is offline, so IsConnected is false.
            Assert.Equal((ModuleType.PCD00, "1.4", false), (file.Module.ModuleType, file.Firmware.Version.ToString(), file.IsConnected));
            // The parameters come in the catalogue's order, not sorted by name.
            Assert.Equal(new[] { "N1", "P1", "P2", "P3", "N", "IA", "IB" }, file.Parameters.Select(x => x.Name));
            // These are the catalogue defaults, read through the invariant conversion.
            Assert.Equal(("1", "50"), (ValueOf(file, "P2"), ValueOf(file, "P3")));
        }

        /// <summary>
        /// A range parameter with no value in the file offers the entries of the current mode:
        /// in expert mode PCD00's P2 offers 2, which only the user column keeps read-only.
        /// </summary>
        [Fact]
        public void NewFileInExpertModeOffersTheExpertEntriesOfARange()
        {
            // The mode is set before creation, because the range entries are chosen when the file
            // is created.
            StateMachine.ProgramMode = ProgramMode.Expert;
            var file = StateMachine.CreateParameterFile("PCD00", new Firmware { Version = new Version(1, 4) }, new FileInfo(Path.Combine(Folder, "new.pxdx")));

            // Value 2 is among the offered entries in expert mode.
            Assert.Contains(((RangeParameterModel)file.Parameters.Single(x => x.Name == "P2")).Range, x => x.Value == 2);
        }

        [Fact]
        public void ChosenSignalTypeSetsItsDependentDefaultAndSkipsOneTheFileLacks()
        {
            var file = NewDfp02File("valve.pxdx");
            var signalType = (RangeStringParameterModel)file.Parameters.Single(x => x.Name == "E5");
            // The signal type is picked from the complete range, not only the entries the current
            // mode offers.
            signalType.Value = signalType.GetCompleteRange().Single(x => x.Value == "I");
            var parameterFacade = Get<IParameterFacade>();

            parameterFacade.OverrideDefaultParameters(signalType, StateMachine);
            Assert.Equal("1", ValueOf(file, "P2"));

            file.Parameters.RemoveAll(x => x.Name == "P2");
            // With P2 removed, the same call must return without throwing; the test has no
            // assertion for this step.
            parameterFacade.OverrideDefaultParameters(signalType, StateMachine);
        }

        [Fact]
        public void SavedFileOpensAgainWithItsValuesAndIsKeptInTheRecentFilesUntilCleared()
        {
            var path = Path.Combine(Folder, "valve.pxdx");
            var start = StateMachine.GetScreenModel<MainScreenModel>();
            // A new session starts with no recent files.
            Assert.Empty(start.RecentParameterFiles);
            var file = NewDfp02File("valve.pxdx");
            file.Parameters.Single(x => x.Name == "P3").Value = 300d;
            // Changing P3 makes the file dirty in the current mode with customer area 0.
            Assert.True(file.IsDirty(StateMachine.ProgramMode, 0));

            // Saving clears the dirty state and adds the path to the recent files.
            Get<IDevicePageFacade>().SaveParameterFile(file, false, StateMachine.ProgramMode, 0);
            Assert.False(file.IsDirty(StateMachine.ProgramMode, 0));
            // A second, unsaved file replaces the open one, so the load below really reopens from
            // disk. Because it is unsaved, it stays out of the recent list.
            NewDfp02File("other.pxdx");

            var candidate = StateMachine.ReadParameterFileContents(path);
            StateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, candidate.Firmware, StateMachine.IsDeviceConnected);
            // This is the third step of the open sequence; only after it does the state machine's
            // ParameterFile become the reread file.
            StateMachine.LoadParameterFile(null, candidate, true, new FileInfo(path));

            Assert.Equal(("DFP02", ModuleType.DFP02, "300"), (StateMachine.ParameterFile.DeviceCode, StateMachine.ParameterFile.Module.ModuleType, ValueOf(StateMachine.ParameterFile, "P3")));
            // Single confirms that only the saved file is listed.
            Assert.Equal(path, StateMachine.GetScreenModel<MainScreenModel>().RecentParameterFiles.Single().FileLocation);
            Get<INewParameterFileFacade>().DeleteAllRecentParameterFiles();
            Assert.Empty(StateMachine.GetScreenModel<MainScreenModel>().RecentParameterFiles);
        }

        /// <summary>
        /// MainScreenViewModel.OpenSelectedParameterFile: a file that cannot be read goes to
        /// OpenFilePathDoesNotExistDialog, which drops the entry and refreshes the start page.
        /// </summary>
        [Fact]
        public void RecentEntryWhoseFileIsGoneIsRemovedWhenOpened()
        {
            var path = Path.Combine(Folder, "moved.pxdx");
            Get<IDevicePageFacade>().SaveParameterFile(NewDfp02File("moved.pxdx"), false, StateMachine.ProgramMode, 0);
            var start = StateMachine.GetScreenModel<MainScreenModel>();
            // The save has put the path on the start page's list.
            Assert.Equal(path, start.RecentParameterFiles.Single().FileLocation);
            File.Delete(path);

            // A missing file gives null rather than an exception; that null is what leads the
            // program to the dialog.
            Assert.Null(StateMachine.ReadParameterFileContents(path));
            var mainWindow = Get<IMainWindowFacade>();
            // The list is passed as a copy, so the removal does not change start's collection
            // while going through it.
            mainWindow.RemoveFileFromRecentParameterFiles(start.RecentParameterFiles.ToList(), path);
            // Refresh rebuilds the same start model from the stored list; that is what empties the
            // collection the assertion checks.
            mainWindow.Refresh(start, StateMachine.ParameterFile, StateMachine.ProgramMode, StateMachine);

            Assert.Empty(start.RecentParameterFiles);
        }

        [Fact]
        public void SaveAsUnderAnotherExtensionWritesPxdxAndDropsTheChosenFile()
        {
            var file = NewDfp02File("valve.pxdx");
            var chosen = Path.Combine(Folder, "copy.xml");
            File.WriteAllText(chosen, "old");
            // The chosen target is an existing .xml file with content, as a save-as dialog could
            // return.
            file.Filename = new FileInfo(chosen);

            Get<IDevicePageFacade>().SaveParameterFile(file, false, ProgramMode.User, 0);

            // The save writes valve data under the .pxdx extension next to the chosen file and
            // deletes the chosen .xml.
            Assert.False(File.Exists(chosen));
            Assert.Equal("DFP02", StateMachine.ReadParameterFileContents(Path.ChangeExtension(chosen, ".pxdx")).DeviceCode);
        }

        [Fact]
        public void OldPxdFileGivesDeviceCodeAndValuesAndIsRejectedWithoutCode()
        {
            var path = Path.Combine(Folder, "old.pxd");
            // Old .pxd files are key=value lines. bez1 carries the device code; the second file
            // has no bez1.
            File.WriteAllLines(path, new[] { "bez1=DFP02", "bez2=Pumpe 3", "P3=700", "E5=I" });
            File.WriteAllLines(Path.Combine(Folder, "nocode.pxd"), new[] { "bez2=Pumpe 3", "P3=700" });

            var candidate = StateMachine.ReadParameterFileContents(path);
            // A .pxd gives no firmware here, so Dfp02Firmware is passed explicitly, offline.
            StateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, Dfp02Firmware, false);
            StateMachine.LoadParameterFile(null, candidate, false, new FileInfo(path));

            Assert.Equal(("DFP02", "700", "I"), (StateMachine.ParameterFile.DeviceCode, ValueOf(StateMachine.ParameterFile, "P3"), ValueOf(StateMachine.ParameterFile, "E5")));
            // Without a device code, reading gives null instead of a half-filled file.
            Assert.Null(StateMachine.ReadParameterFileContents(Path.Combine(Folder, "nocode.pxd")));
        }

        /// <summary>
        /// An IO-Link file names its device by device and vendor id; a file of another device id
        /// of the same group counts as compatible.
        /// </summary>
        [Fact]
        public void IOLinkFileFindsItsModuleTypeByDeviceAndVendorIdAndCompatibleIdsShareAGroup()
        {
            var path = Path.Combine(Folder, "iolink.pxdx");
            // The file is built by hand with no parameters; only its IO-Link identity, firmware
            // and module are written.
            Get<IDevicePageFacade>().SaveParameterFile(new ParameterFile
            {
                IsIOLinkDevice = true,
                DeviceId = 17767,
                VendorId = 291,
                Firmware = new Firmware { Version = new Version(1, 5) },
                Module = new Module { ModuleType = ModuleType.D1FP },
                Parameters = new List<ParameterModel>(),
                Filename = new FileInfo(path)
            }, false, ProgramMode.User, 0);

            var candidate = StateMachine.ReadParameterFileContents(path);

            // Reading back gives IO-Link true, device id 17767 and module type D1FP, which the
            // tests expect to be found by device and vendor id.
            Assert.Equal((true, 17767, ModuleType.D1FP), (candidate.IsIOLinkDevice, candidate.DeviceId, candidate.Module.ModuleType));
            var deviceIds = Get<IDeviceIdFacade>();
            // 17767 and 17768 share a group; 4711 does not, so that pair is not compatible.
            Assert.True(deviceIds.DeviceIdsAreCompatible(17767, 17768));
            Assert.False(deviceIds.DeviceIdsAreCompatible(17767, 4711));
            Assert.Equal("D1FP", deviceIds.GetDeviceIdGroupName(candidate.DeviceId));
        }

        [Fact]
        public void LinearizationFileKeepsOnlyTheSupportPointsAndLoadsBackIntoTheOpenFile()
        {
            var file = NewDfp02File("curve.linx");
            var supportPoint = file.Parameters.Single(x => x.Name == "D2");
            // Support point D2 is set to 80 before saving.
            supportPoint.Value = "80";

            Get<IDevicePageFacade>().SaveLinearizationFile(file, false);
            // D2 is changed after the save, so the final check can only pass if the load brings 80
            // back.
            supportPoint.Value = "30";
            var loaded = StateMachine.LoadLinearizationFile(Path.Combine(Folder, "curve.linx"), true);

            // The linearization file keeps only the support points, D1 at its default of 0 and D2
            // at 80.
            Assert.Equal(new Dictionary<string, string> { ["D1"] = "0", ["D2"] = "80" }, loaded.FileDataParameter);
            Assert.Equal(ModuleType.DFP02, loaded.Module.ModuleType);
            // ParameterGroupViewModel.LoadLinearizationData
            foreach (var parameter in loaded.Parameters.Where(x => x.Name.StartsWith("D")))
            {
                // This copies every loaded D value onto the open file by name.
                file.Parameters.Single(x => x.Name == parameter.Name).Value = parameter.Value;
            }
            Assert.Equal("80", ValueOf(file, "D2"));
        }

        [Fact]
        public void DeviceMenuShowsTheGroupsTheModeAndCustomerAreaMayUse()
        {
            NewDfp02File("valve.pxdx");
            var page = StateMachine.GetScreenModel<DevicePageModel>();
            // In the session's starting mode, all four groups of DFP02 are shown, in this order.
            Assert.Equal(new[] { "Allgemein", "Rampen", "Linearisierung", "Diagnose" }, page.ParameterGroups.Select(x => x.Name));

            StateMachine.ProgramMode = ProgramMode.CustomerArea;
            StateMachine.CustomerAreaId = 1;
            // The page model keeps its old groups until it is refreshed after the mode change.
            StateMachine.RefreshScreenModel(page);

            Assert.Equal(new[] { "Allgemein" }, page.ParameterGroups.Select(x => x.Name));
            // The menu keeps two entries, while only one parameter group is left.
            Assert.Equal(2, page.MenuModel.Count);
            // A group hidden in this mode still resolves to its name.
            Assert.Equal("Rampen", StateMachine.GetParameterGroupName(ControlType.Ramps));
            // DFP02 has no MinMax group at all.
            Assert.False(StateMachine.ParameterGroupExists(ControlType.MinMax));
        }

        /// <summary>
        /// A saved .pxdx keeps the parameters marked for files; in customer area mode also those
        /// for production files of that customer area, in diagnose mode those for ident and
        /// production files.
        /// </summary>
        [Fact]
        public void SavedFileKeepsTheParametersOfTheProgramModeAndCustomerArea()
        {
            var file = NewDfp02File("valve.pxdx");
            var path = Path.Combine(Folder, "valve.pxdx");
            // Each call saves the same file to the same path in the given mode and area,
            // overwriting the last save, then returns the written keys sorted.
            Func<ProgramMode, long, IEnumerable<string>> savedNames = (mode, customerAreaId) =>
            {
                Get<IDevicePageFacade>().SaveParameterFile(file, false, mode, customerAreaId);
                return StateMachine.ReadParameterFileContents(path).FileDataParameter.Keys.OrderBy(x => x).ToList();
            };

            var user = savedNames(ProgramMode.User, 0);

            Assert.Contains("A3", user);
            // None of the restricted parameters are written in user mode.
            Assert.Empty(user.Intersect(new[] { "E17", "J18", "J21", "J25", "J31", "S9" }));
            // Customer area 1 adds only E17. Except keeps the sorted order of its first list.
            Assert.Equal(new[] { "E17" }, savedNames(ProgramMode.CustomerArea, 1).Except(user));
            // A customer area id without customer area mode adds nothing.
            Assert.Empty(savedNames(ProgramMode.User, 1).Except(user));
            // Diagnose mode adds the ident and production parameters J18, J25 and X1.
            Assert.Equal(new[] { "J18", "J25", "X1" }, savedNames(ProgramMode.Diagnose, 0).Except(user));
        }

        /// <summary>
        /// The error reactions a file was opened with are written again when it is saved.
        /// </summary>
        [Fact]
        public void ErrorReactionsOfAnOpenedFileAreKeptWhenItIsSaved()
        {
            var file = NewDfp02File("valve.pxdx");
            file.FileErrorReactions.Add(new GalraVia.SharedModels.ErrorReactionData { ErrorId = 4, Reaction = 2, AutoAck = 1 });
            // The production reaction leaves AutoAck unset.
            file.FileProductionErrorReactions.Add(new GalraVia.SharedModels.ErrorReactionData { ErrorId = 5, Reaction = 3 });

            Get<IDevicePageFacade>().SaveParameterFile(file, false, ProgramMode.User, 0);
            var saved = StateMachine.ReadParameterFileContents(file.Filename.FullName);

            // ErrorId, Reaction and AutoAck are all written back for the normal reaction.
            Assert.Equal((4, 2, 1), saved.FileErrorReactions.Select(x => (x.ErrorId, x.Reaction, x.AutoAck)).Single());
            Assert.Equal(5, saved.FileProductionErrorReactions.Single().ErrorId);
        }

        /// <summary>
        /// Closing the device page offers to save a loaded file that IsDirty finds changed among
        /// the parameters a save in the mode writes: in customer area mode also E17.
        /// </summary>
        [Fact]
        public void CustomerAreaParameterEditedInCustomerAreaModeMakesTheFileDirty()
        {
            var file = NewDfp02File("valve.pxdx");
            Get<IDevicePageFacade>().SaveParameterFile(file, false, ProgramMode.CustomerArea, 1);
            var saved = StateMachine.ReadParameterFileContents(file.Filename.FullName);
            StateMachine.FillParametersByDB(saved, saved.FileDataParameter, saved.DeviceCode, Dfp02Firmware, false);
            // A file reread and filled in the same mode and area it was saved in starts clean.
            Assert.False(saved.IsDirty(ProgramMode.CustomerArea, 1));

            // E17 holds a NamedValue<double>, so the edit is given in that form.
            saved.Parameters.Single(x => x.Name == "E17").Value = new NamedValue<double> { Value = 2 };

            Assert.True(saved.IsDirty(ProgramMode.CustomerArea, 1));
        }

        /// <summary>
        /// Closing asks with the session's customer area, the one the save writes: a file saved in
        /// user mode is dirty after an E17 edit in customer area 1.
        /// </summary>
        [Fact]
        public void CustomerAreaParameterEditedInTheSessionsCustomerAreaMakesAUserFileDirty()
        {
            var file = NewDfp02File("valve.pxdx");
            Get<IDevicePageFacade>().SaveParameterFile(file, false, ProgramMode.User, 0);
            // The customer area is set after a user-mode save, as a session could change it while
            // the file is open.
            StateMachine.CustomerAreaId = 1;

            file.Parameters.Single(x => x.Name == "E17").Value = new NamedValue<double> { Value = 2 };

            // GetValueOrDefault would give 0 for no area; here it is 1, so E17 counts and the
            // user-mode file is dirty.
            Assert.True(file.IsDirty(ProgramMode.CustomerArea, StateMachine.CustomerAreaId.GetValueOrDefault()));
        }

        /// <summary>
        /// A3 at 18 opens E17 to every role; J21 and J25 together restrict J18 and the J31 group
        /// to the service technician, each combination its own set.
        /// </summary>
        [Fact]
        public void SpecialRightsFollowA3AndTheJ21J25Combination()
        {
            var file = NewDfp02File("rights.pxdx");
            Func<ParameterFile, string, GalraViaRightsEnum> user = (f, name) => f.Parameters.Single(x => x.Name == name).UserPermission;

            // With the catalogue's A3 default, E17 is open to every role.
            Assert.Equal(GalraViaRightsEnum.AllowedByAllUsers, file.Parameters.Single(x => x.Name == "E17").ExpertPermission);
            // With the default J21 and J25, both J18 and J31 are kept for the service technician.
            Assert.Equal((GalraViaRightsEnum.AllowedByServiceTechnician, GalraViaRightsEnum.AllowedByServiceTechnician), (user(file, "J18"), user(file, "J31")));

            var path = Path.Combine(Folder, "rights.pxd");
            // J21=0 with J25=-1 is a different combination from the defaults.
            File.WriteAllLines(path, new[] { "bez1=DFP02", "J21=0", "J25=-1" });
            var candidate = StateMachine.ReadParameterFileContents(path);
            StateMachine.FillParametersByDB(candidate, candidate.FileDataParameter, candidate.DeviceCode, Dfp02Firmware, false);

            // With this combination, J18 stays with the technician while the J31 group opens to
            // all users.
            Assert.Equal((GalraViaRightsEnum.AllowedByServiceTechnician, GalraViaRightsEnum.AllowedByAllUsers), (user(candidate, "J18"), user(candidate, "J31")));
        }

        [Fact]
        public void ExcelReportOfTheOpenFileIsWritten()
        {
            var file = NewDfp02File("valve.pxdx");
            var report = new FileInfo(Path.Combine(Folder, "valve.xlsx"));

            // The report is written for the open file in English, with the en-GB culture.
            StateMachine.CreateXlsxReport(file, new Language { Culture = new CultureInfo("en-GB"), Name = "English" }, report);

            // The test checks only that a non-empty file exists, not its content.
            Assert.True(report.Exists && report.Length > 0);
        }
    }
}
