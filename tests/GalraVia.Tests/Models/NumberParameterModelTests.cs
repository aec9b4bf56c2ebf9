/*
 * Tests how NumberParameterModel converts between device and displayed values, clamps typed values
 * to its limits, picks a start value when nothing is loaded, and reports changes against the
 * loaded value, for serial text and IOLink hex. Each test builds a fresh model, so no state is
 * shared between tests.
 */
using System.Collections.Generic;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using Xunit;

namespace GalraVia.Tests.Models
{
    public class NumberParameterModelTests
    {
        /// <summary>
        /// Builds a model with no value loaded. Minimum and Maximum are in displayed units, and
        /// Multiplicator turns them into device units, as the clamping test shows.
        /// </summary>
        private static NumberParameterModel Create(double minimum, double maximum, int multiplicator)
        {
            return new NumberParameterModel() { Name = "P1", Minimum = minimum, Maximum = maximum, Multiplicator = multiplicator };
        }

        [Fact]
        public void DeviceValueIsScaledByMultiplicatorForDisplayAndBack()
        {
            var model = Create(0, 10, 100);
            model.Init(new KeyValuePair<string, string>("P1", "250"), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            Assert.Equal(250d, model.Value);
            Assert.Equal(2.5d, model.DisplayedValue);

            // A typed value is scaled and rounded to a whole device value.
            model.DisplayedValue = 2.345;
            // 2.345 times 100 is 234.5, and the test expects the whole number 235, both as Value
            // and as the DataValue text.
            Assert.Equal(235d, model.Value);
            Assert.Equal("235", model.DataValue);
        }

        [Fact]
        public void TypedValueOutsideTheLimitsIsClampedToThem()
        {
            var model = Create(-1, 10, 100);

            // 50 is above Maximum 10, so it becomes 10, stored as 10 × 100 = 1000.
            model.DisplayedValue = 50;
            Assert.Equal(1000d, model.Value);

            // -3 is below Minimum -1, giving -1 × 100 = -100.
            model.DisplayedValue = -3;
            Assert.Equal(-100d, model.Value);
        }

        [Fact]
        public void WithoutDeviceValueStartsAtZeroOrMinimum()
        {
            var spansZero = Create(-5, 5, 1);
            // A default pair carries no key or value, so the model picks the start itself: zero
            // when the limits include it, otherwise Minimum.
            spansZero.Init(default(KeyValuePair<string, string>), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            var positive = Create(2, 5, 1);
            positive.Init(default(KeyValuePair<string, string>), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            Assert.Equal(0d, spansZero.Value);
            Assert.Equal(2d, positive.Value);
        }

        [Fact]
        public void DefaultTextIsScaledByMultiplicatorAndCountsAsLoaded()
        {
            var model = Create(0, 10, 100);
            // The default text is in displayed units. It is multiplied to 250 and also taken as
            // the loaded value, so nothing counts as changed.
            model.SetDefaultValue("2.5", new SerialParameterValueConverterSet());

            Assert.Equal(250d, model.Value);
            Assert.Equal(250d, model.LoadedValue);
            Assert.False(model.HasDifferentValues);
        }

        [Fact]
        public void ChangedValueIsReportedAgainstTheLoadedOne()
        {
            var model = Create(0, 10, 1);
            model.Init(new KeyValuePair<string, string>("P1", "4"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            Assert.False(model.HasDifferentValues);

            model.DisplayedValue = 5;
            Assert.True(model.HasDifferentValues);

            model.DisplayedValue = 4;
            Assert.False(model.HasDifferentValues);

            // Clearing the value counts as a change against the loaded 4.
            model.Value = null;
            Assert.True(model.HasDifferentValues);
        }

        [Fact]
        public void IOLinkValuesAreReadFromAndShownAsBigEndianHex()
        {
            var converter = new IOLinkParameterValueConverterSet(true);
            var integer = new NumberParameterModel() { Name = "V1", Minimum = -1000, Maximum = 1000, Multiplicator = 1, UseIOLinkFormat = true, IOLinkDataType = IOLinkDataTypeEnum.Integer16T };
            // FF 38 is read as a big-endian signed 16-bit number: 0xFF38 is 65336, and 65336 -
            // 65536 = -200.
            integer.Init(new KeyValuePair<string, string>("V1", "FF 38"), converter, true, ProgramMode.User);
            var single = new NumberParameterModel() { Name = "V2", Minimum = -10, Maximum = 10, Multiplicator = 1, UseIOLinkFormat = true, IOLinkDataType = IOLinkDataTypeEnum.Float32T };
            single.DisplayedValue = 1.5;

            Assert.Equal(-200d, integer.Value);
            Assert.Equal("FF 38", integer.TextDisplayValue);
            // 1.5 as an IEEE 754 single has exponent 127 and fraction .5, which gives the bytes 3F
            // C0 00 00.
            Assert.Equal("3F C0 00 00", single.TextDisplayValue);
        }
    }
}
