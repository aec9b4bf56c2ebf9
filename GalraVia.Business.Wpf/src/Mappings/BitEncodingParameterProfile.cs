/*
 * Configures AutoMapper to turn bit-encoding entities into read-only WPF parameter models. A
 * parameter's bit encodings become a list of combo boxes, and each encoding's bit values become
 * that combo box's choices, so the maps run nested: parameter, then encoding, then bit value.
 * Display names are looked up in the translation engine's current culture at mapping time.
 */
using AutoMapper;

using GalraVia.Entities;
using GalraVia.Entities.Translation;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Mappings
{
    public class BitEncodingParameterProfile : Profile
    {
        #region Constructor
        /// <summary>
        /// AutoMapper builds these maps once, when the profile is added to a mapper configuration.
        /// </summary>
        public BitEncodingParameterProfile() : base()
        {
            CreateMap<BitEncoding, NamedValueComboBox>()
                .ForMember(target => target.Name, source => source.MapFrom(x => new EntityTranslation().GetTranslationForCulture(x, LanriRen.QUALARO.Shared.Translation.Translation.Engine.CurrentCulture)))
                .ForMember(target => target.GalraViaExpert, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaService, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaUser, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaDeveloper, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.Value, source => source.Ignore())
                .ForMember(target => target.LoadedValue, source => source.Ignore())
                .ForMember(target => target.ComboBoxValues, source => source.MapFrom(x => x.BitValues))
                .ForMember(target => target.BitNumber, source => source.MapFrom(x => x.BitNumber))
                .ForMember(target => target.ChangeMessage, source => source.Ignore())
                .ForMember(target => target.AdditionalText, source => source.Ignore());

            CreateMap<BitValue, NamedValue<int>>()
                .ForMember(target => target.Name, source => source.MapFrom(x => new EntityTranslation().GetTranslationForCulture(x, LanriRen.QUALARO.Shared.Translation.Translation.Engine.CurrentCulture)))
                .ForMember(target => target.GalraViaExpert, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaService, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaUser, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.GalraViaDeveloper, source => source.MapFrom(x => GalraViaRightsEnum.Read))
                .ForMember(target => target.Value, source => source.MapFrom(x => x.Value))
                .ForMember(target => target.ChangeMessage, source => source.Ignore())
                .ForMember(target => target.AdditionalText, source => source.Ignore());
            // IncludeBase reuses the Parameter to ParameterModel configuration, so only the
            // bit-encoding list is added here.
            CreateMap<Parameter, BitEncodingParameterModel>()
                .IncludeBase<Parameter, ParameterModel>()
                .ForMember(target => target.BitListValue, source => source.MapFrom(x => x.BitEncodings));
        }
        #endregion Constructor
    }
}
