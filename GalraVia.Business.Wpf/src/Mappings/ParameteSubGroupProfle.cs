/*
 * Maps parameter subgroup entities to their WPF models, taking the name from the entity's
 * translation for the translation engine's current culture.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Entities.Translation;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Business.Wpf.Mappings
{
    public class ParameteSubGroupProfle : Profile
    {

        public ParameteSubGroupProfle()
        {
            // Id is copied into ID, while ProgramMode and CustomerAreaId are not set by this map.
            CreateMap<ParameterSubGroup, ParameteSubGroupModel>()
            .ForMember((t => t.ID), source => source.MapFrom(s => s.Id))
            .ForMember((t => t.Name), source => source.MapFrom(s => new EntityTranslation().GetTranslationForCulture(s, Translation.Engine.CurrentCulture)))
            .ForMember((t => t.ProgramMode), source => source.Ignore())
            .ForMember((t => t.CustomerAreaId), source => source.Ignore());
        }
    }
}
