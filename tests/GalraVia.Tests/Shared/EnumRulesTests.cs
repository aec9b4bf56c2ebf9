using System.IO;
using System.Xml.Serialization;
using GalraVia.Entities.FileSystem;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using Xunit;

namespace GalraVia.Tests.Shared
{
    public class EnumRulesTests
    {
        [Fact]
        public void SpellingsOfOneValueAreEqual()
        {
            Assert.Equal(ProgramMode.DeveloperMode, ProgramMode.Fachkraft);
            Assert.Equal(ProgramMode.Developer, ProgramMode.Maintenance);
            Assert.Equal(ProgramMode.ServiceMode, ProgramMode.CustomerArea);
            Assert.Equal(ProgramMode.Expert, ProgramMode.Expert2);
            Assert.Equal(ProgramMode.NormalMode, ProgramMode.Standard);
            Assert.NotEqual(ProgramMode.User, ProgramMode.VSetterUser);
            Assert.NotEqual(ProgramMode.Production, ProgramMode.Customer);
            Assert.Equal(ModuleType.DFP, ModuleType.DFP02);
            Assert.Equal(IOLinkDataTypeEnum.UInt16, IOLinkDataTypeEnum.UINTEGER_16);
            Assert.Equal(OffOnNA.NA, OffOnNA.NotAvailable);
            Assert.Equal(ParameterFileDataEnum.Parameters, ParameterFileDataEnum.GalraViaSettings);
        }

        [Fact]
        public void PersistedNumbersStayFixed()
        {
            Assert.Equal(0, (int)ControlType.None);
            Assert.Equal(2, (int)ModuleType.Proportional);
            Assert.Equal(1, (int)CommandType.SaveAsDefault);
            Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)GalraViaRightsEnum.none, (int)GalraViaRightsEnum.read_only, (int)GalraViaRightsEnum.read_write });
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, new[]
            {
                (int)IOLinkDataTypeEnum.UIntegerT, (int)IOLinkDataTypeEnum.UInteger16T, (int)IOLinkDataTypeEnum.Integer16T, (int)IOLinkDataTypeEnum.UInteger32T,
                (int)IOLinkDataTypeEnum.Integer32T, (int)IOLinkDataTypeEnum.Float32T, (int)IOLinkDataTypeEnum.OctetStringT
            });
        }

        [Fact]
        public void RightsAndOscilloscopeStatesKeepTheirOrder()
        {
            Assert.True(GalraViaRightsEnum.Forbidden <= GalraViaRightsEnum.NoAccess);
            Assert.True(GalraViaRightsEnum.read_write > GalraViaRightsEnum.NoAccess);
            Assert.True(GalraViaRightsEnum.Read > GalraViaRightsEnum.ReadOnly);
            Assert.False(GalraViaRightsEnum.read_only > GalraViaRightsEnum.ReadOnly);
            Assert.True(BlindOscilloscopeState.Idle < BlindOscilloscopeState.Observed);
            Assert.True(BlindOscilloscopeState.Observed < BlindOscilloscopeState.Observed2);
            Assert.True(BlindOscilloscopeState.Observed2 < BlindOscilloscopeState.WasTriggered);
        }

        [Fact]
        public void ProgramModeOfAParameterFileReadsBackUnderAnySpelling()
        {
            var serializer = new XmlSerializer(typeof(ParameterFileDataModel));
            var writer = new StringWriter();
            serializer.Serialize(writer, new ParameterFileDataModel { ProgramMode = ProgramMode.Fachkraft, Moduletype = (int)ModuleType.DFP02 });

            var read = (ParameterFileDataModel)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(ProgramMode.DeveloperMode, read.ProgramMode);
            Assert.Equal(ModuleType.DFP, (ModuleType?)read.Moduletype);
        }

        [Fact]
        public void DeviceStateDigitsParseAndAnythingElseIsNull()
        {
            Assert.Equal(OffOnNA.On, "U15=xx1".ExtractAndParseToEnum<OffOnNA>(6));
            Assert.Equal(OffOnNA.NotAvailable, EnumTools.ExtractAndParseToEnum<OffOnNA>("U15=x2", 5, 1));
            Assert.Null("U15=x-".ExtractAndParseToEnum<OffOnNA>(5));
            Assert.Null("U15".ExtractAndParseToEnum<OffOnNA>(5));
        }
    }
}
