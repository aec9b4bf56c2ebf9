/*
 * Tests how RangeParameterModel and RangeStringParameterModel map a device value to one of their
 * named entries, keep an unknown value as a raw entry, filter the offered entries by the rights of
 * the program mode, report changes against the loaded entry, and clone without sharing entries.
 * Range holds only the entries offered in the current mode, while GetCompleteRange returns all of
 * them. Several tests compare by reference against GetCompleteRange, so a value must be the very
 * entry and not an equal copy.
 */
using System.Collections.Generic;
using System.Linq;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Shared.ValueConverterSets;
using Xunit;

namespace GalraVia.Tests.Models
{
    public class RangeParameterModelTests
    {
        /// <summary>
        /// The user, expert and service rights all come from user, while the developer right is set
        /// on its own. This is what lets the third entry of CreateRange be hidden from users yet
        /// shown to developers.
        /// </summary>
        private static NamedValue<T> Entry<T>(T value, string name, GalraViaRightsEnum user = GalraViaRightsEnum.read_write, GalraViaRightsEnum developer = GalraViaRightsEnum.read_write)
        {
            return new NamedValue<T>() { Value = value, Name = name, GalraViaUser = user, GalraViaExpert = user, GalraViaService = user, GalraViaDeveloper = developer };
        }

        private static RangeParameterModel CreateRange()
        {
            // Three entries. The last one is read-only in every mode except Developer.
            return new RangeParameterModel()
            {
                Name = "A11",
                Range = new List<NamedValue<double>>() { Entry(1d, "Voltage"), Entry(2d, "Current"), Entry(3d, "Service only", GalraViaRightsEnum.ReadOnly) }
            };
        }

        [Fact]
        public void DeviceValueSelectsTheMatchingEntryAndIsWrittenBackAsItsValue()
        {
            var model = CreateRange();
            model.Init(new KeyValuePair<string, string>("A11", "2"), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            // Assert.Same shows that the value is the range entry itself, not a copy holding the
            // same number.
            Assert.Same(model.GetCompleteRange()[1], model.Value);
            Assert.Equal("2", model.DataValue);
        }

        [Fact]
        public void DeviceValueOutsideTheRangeIsKeptAsRawEntry()
        {
            var model = CreateRange();
            // 7 has no entry, so the model builds a new entry named after the raw text and keeps
            // it outside the complete range.
            model.Init(new KeyValuePair<string, string>("A11", "7"), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            Assert.Equal(7, model.Value.Value);
            Assert.Equal("7", model.Value.Name);
            Assert.DoesNotContain(model.Value, model.GetCompleteRange());
        }

        [Fact]
        public void ConvertingAValueOutsideTheRangeGivesNothing()
        {
            var model = CreateRange();

            Assert.Equal(1d, ((NamedValue<double>)model.ConvertValue("1", new SerialParameterValueConverterSet())).Value);
            // Unlike Init, ConvertValue gives null for an unknown value instead of a raw entry.
            Assert.Null(model.ConvertValue("7", new SerialParameterValueConverterSet()));
        }

        [Fact]
        public void OfferedEntriesFollowTheRightsOfTheProgramMode()
        {
            var model = CreateRange();
            model.Init(new KeyValuePair<string, string>("A11", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            // In User mode the read-only entry 3 is not offered. After switching to Developer it
            // is.
            Assert.Equal(new[] { 1d, 2d }, model.Range.Select(x => x.Value));

            model.OnProgrammModeChanged(this, new ProgrammModeChangedEventArgs(ProgramMode.Developer));
            Assert.Equal(new[] { 1d, 2d, 3d }, model.Range.Select(x => x.Value));
        }

        [Fact]
        public void ChangedEntryIsReportedAgainstTheLoadedOne()
        {
            var model = CreateRange();
            // Before Init, the value and the loaded value are both unset, and this counts as no
            // difference.
            Assert.False(model.HasDifferentValues);

            model.Init(new KeyValuePair<string, string>("A11", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            Assert.False(model.HasDifferentValues);

            model.Value = model.Range[1];
            Assert.True(model.HasDifferentValues);

            model.Value = null;
            Assert.True(model.HasDifferentValues);
        }

        [Fact]
        public void CloneSelectsItsOwnEntriesAndLeavesTheSourceAlone()
        {
            var model = CreateRange();
            model.Init(new KeyValuePair<string, string>("A11", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            model.Value = model.Range[1];

            // The clone's value and loaded value must point at entries of the clone's own complete
            // range. The source must still point at its own entries. A clone that copied the
            // references would fail the first two asserts.
            var clone = (RangeParameterModel)model.Clone();

            Assert.Same(clone.GetCompleteRange()[1], clone.Value);
            Assert.Same(clone.GetCompleteRange()[0], clone.LoadedValue);
            Assert.Same(model.GetCompleteRange()[1], model.Value);
            Assert.Same(model.GetCompleteRange()[0], model.LoadedValue);
        }

        [Fact]
        public void StringValueSelectsItsEntryOrIsKeptAsRawEntry()
        {
            var model = new RangeStringParameterModel()
            {
                Name = "S1",
                Range = new List<NamedValue<string>>() { Entry("AB", "Alpha"), Entry("CD", "Charlie") }
            };

            model.Init(new KeyValuePair<string, string>("S1", "CD"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            Assert.Equal("Charlie", model.Value.Name);
            Assert.False(model.HasDifferentValues);

            // XY matches no entry and becomes a raw entry. After this Init with false, it is
            // reported as differing.
            model.Init(new KeyValuePair<string, string>("S1", "XY"), new SerialParameterValueConverterSet(), false, ProgramMode.User);
            Assert.Equal("XY", model.Value.Name);
            Assert.Equal("XY", model.DataValue);
            Assert.True(model.HasDifferentValues);
        }

        [Fact]
        public void IOLinkRangeValueIsReadByItsDataTypeAndAStringIsWrittenAsRead()
        {
            var converter = new IOLinkParameterValueConverterSet(true);
            var model = new RangeParameterModel() { Name = "V3", IOLinkDataType = IOLinkDataTypeEnum.UInt16, Range = new List<NamedValue<double>>() { Entry(40000d, "High") } };
            // 9C 40 is read as UInt16 0x9C40 = 40000, which selects the entry High.
            model.Init(new KeyValuePair<string, string>("V3", "9C 40"), converter, true, ProgramMode.User);

            Assert.Equal("High", model.Value.Name);
            // A range value given as a string is written back unchanged.
            Assert.Equal("01 F4", converter.ReverseConvertRangeStringValue("01 F4"));
        }
    }
}
