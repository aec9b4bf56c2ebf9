using System.Collections.Generic;
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Mappings
{
    public class BooleanParameterProfile : Profile
    {
        public BooleanParameterProfile()
        {
            // Booleans have no valid values in the catalogue: their Range is off and on, open to
            // every mode, so that the parameter's own rights decide who may change it.
            CreateMap<Parameter, BooleanParameterModel>()
                .IncludeBase<Parameter, ParameterModel>()
                .ForMember(target => target.Range, source => source.MapFrom(x => new List<NamedValue<bool>> { GetNamedValue(false, "Off"), GetNamedValue(true, "On") }));
        }

        private static NamedValue<bool> GetNamedValue(bool value, string key)
        {
            return new NamedValue<bool>
            {
                Value = value,
                Name = LanriRen.QUALARO.Shared.Translation.Translation.Engine.TranslateString(key),
                GalraViaUser = GalraViaRightsEnum.read_write,
                GalraViaExpert = GalraViaRightsEnum.read_write,
                GalraViaService = GalraViaRightsEnum.read_write,
                GalraViaDeveloper = GalraViaRightsEnum.read_write
            };
        }
    }
}
