/*
 * Tests four parameter models. BitEncodingParameterModel packs one combo box per bit into an
 * integer device value. LinearParameterModel splits an eight-character device text into X and Y.
 * TextParameterModel reads IOLink hex bytes as text. WriteOnlyParameterModel holds no value until
 * an entry is chosen. Each test also checks HasDifferentValues against what was loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.ValueConverterSets;
using Xunit;

namespace GalraVia.Tests.Models
{
    /// <summary>
    /// Bit encoding, linear, text and write-only parameters.
    /// </summary>
    public class ValueParameterModelTests
    {
        /// <summary>
        /// One bit with the choices off (0) and on (1). BitNumber is the bit's position in the
        /// device value.
        /// </summary>
        private static NamedValueComboBox Bit(int bitNumber)
        {
            return new NamedValueComboBox()
            {
                BitNumber = bitNumber,
                ComboBoxValues = new ObservableCollection<NamedValue<int>>() { new NamedValue<int>() { Value = 0, Name = "off" }, new NamedValue<int>() { Value = 1, Name = "on" } }
            };
        }

        private static BitEncodingParameterModel CreateBitEncoding(params int[] bitNumbers)
        {
            var model = new BitEncodingParameterModel() { Name = "B1" };
            foreach (var bitNumber in bitNumbers)
            {
                model.BitListValue.Add(Bit(bitNumber));
            }
            return model;
        }

        [Fact]
        public void BitEncodingSetsTheBitsOfTheDeviceValueAndReadsThemBack()
        {
            var model = CreateBitEncoding(0, 1, 2);
            // 5 is 101 in binary, so bits 0, 1 and 2 read 1, 0 and 1.
            model.Init(new KeyValuePair<string, string>("B1", "5"), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            Assert.Equal(new[] { 1, 0, 1 }, model.BitListValue.Select(x => x.Value.Value));
            Assert.Equal(5, model.Value);

            // Choosing on for bit 1 sets that bit: 101 becomes 111, which is 7.
            model.BitListValue[1].Value = model.BitListValue[1].ComboBoxValues[1];
            Assert.Equal(7, model.Value);
            Assert.Equal("7", model.DataValue);
        }

        [Fact]
        public void BitEncodingReportsAChangedBitAgainstTheLoadedValue()
        {
            // A model with no bits and no Init reports no change.
            Assert.False(new BitEncodingParameterModel().HasDifferentValues);

            var model = CreateBitEncoding(0, 1);
            model.Init(new KeyValuePair<string, string>("B1", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            Assert.Equal(1, model.Value);
            Assert.False(model.HasDifferentValues);

            model.BitListValue[1].Value = model.BitListValue[1].ComboBoxValues[1];
            Assert.True(model.HasDifferentValues);
        }

        [Fact]
        public void BitEncodingRefusesABitNumberBeyondThirtyOne()
        {
            var model = CreateBitEncoding(0, 32);

            // Bit numbers run from 0 to 31, so a bit 32 makes Init throw.
            Assert.Throws<ArgumentOutOfRangeException>(() => model.Init(new KeyValuePair<string, string>("B1", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User));
        }

        [Fact]
        public void LinearValueSplitsIntoXAndYAndIsRebuiltFromThem()
        {
            var model = new LinearParameterModel() { Name = "D11" };
            // The first four characters hold X and the last four hold Y, each a base-16 count
            // divided by 100: 0x64 = 100 gives 1.0 and 0x32 = 50 gives 0.5.
            model.Init(new KeyValuePair<string, string>("D11", "00640032"), new SerialParameterValueConverterSet(), true, ProgramMode.User);
            Assert.Equal(1.0, model.ValueX);
            Assert.Equal(0.5, model.ValueY);
            Assert.False(model.HasDifferentValues);

            model.ValueX = 2.0;

            // 2.0 gives 200 = 0xC8. In the expected text each base-16 digit is the character that
            // many places after '0', so 12 appears as '<'. Y keeps 0032.
            Assert.Equal("00<80032", model.Value);
            Assert.True(model.HasDifferentValues);
            Assert.True(model.XValueIsDifferent);
            Assert.False(model.YValueIsDifferent);

            // 0.29 * 100 is 28.999... in floating point: the slope is written as 29, not 28.
            model.ValueX = 0.29;
            // 29 is 0x1D, and the digit 13 appears as '='.
            Assert.Equal("001=0032", model.Value);
        }

        [Fact]
        public void TextComparesWithoutPaddingNulsAndReadsIOLinkHex()
        {
            var model = new TextParameterModel() { Name = "18" };
            // 41 42 43 are the ASCII codes of A, B and C.
            model.Init(new KeyValuePair<string, string>("18", "41 42 43"), new IOLinkParameterValueConverterSet(true), true, ProgramMode.User);
            Assert.Equal("ABC", model.Value);

            // Trailing NUL characters are ignored when comparing with the loaded ABC.
            model.Value = "ABC\0\0";
            Assert.False(model.HasDifferentValues);

            model.Value = "ABD";
            Assert.True(model.HasDifferentValues);
        }

        [Fact]
        public void WriteOnlyStartsEmptyAndCountsAnyChoiceAsChange()
        {
            var model = new WriteOnlyParameterModel()
            {
                Name = "C1",
                Range = new List<NamedValue<double>>() { new NamedValue<double>() { Value = 1, Name = "Reset", GalraViaUser = GalraViaRightsEnum.read_write } }
            };
            model.Init(new KeyValuePair<string, string>("C1", "1"), new SerialParameterValueConverterSet(), true, ProgramMode.User);

            // Init with a device value still leaves the value empty. ButtonText shows Reset, the
            // name of the only entry.
            Assert.Null(model.Value);
            Assert.False(model.HasDifferentValues);
            Assert.Equal("Reset", model.ButtonText);

            // Choosing any entry counts as a change, and that entry's value becomes DataValue.
            model.Value = model.Range[0];
            Assert.True(model.HasDifferentValues);
            Assert.Equal("1", model.DataValue);
        }
    }
}
