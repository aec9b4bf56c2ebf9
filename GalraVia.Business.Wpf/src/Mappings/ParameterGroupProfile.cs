/*
 * Defines an AutoMapper mapping from a ParameterGroup entity to a ParameterGroupModel for the WPF
 * layer. It copies the identifier, control type and device-model flag, and translates the name
 * into the current culture.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Entities.Translation;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.Parameters;

namespace GalraVia.Business.Wpf.Mappings
{
    public class ParameterGroupProfile : Profile
    {
        public ParameterGroupProfile()
        {
            // The name is translated each time a mapping runs, using the culture current at that
            // moment. Ignored members such as visibility, selection, mode and child collections
            // are not written by AutoMapper. Listing them explicitly keeps configuration
            // validation from reporting them as unmapped.
            CreateMap<ParameterGroup, ParameterGroupModel>()
               .ForMember(target => target.ID, source => source.MapFrom(x => x.Id))
               .ForMember(target => target.Name, source => source.MapFrom(x => new EntityTranslation().GetTranslationForCulture(x, LanriRen.QUALARO.Shared.Translation.Translation.Engine.CurrentCulture)))
               .ForMember(target => target.ControlType, source => source.MapFrom(x => x.ControlType))
               .ForMember(target => target.IsDeviceModelGroup, source => source.MapFrom(x => x.IsDeviceModelGroup))
               .ForMember(target => target.IsVisible, source => source.Ignore())
               .ForMember(target => target.OverrideHidden, source => source.Ignore())
               .ForMember(target => target.IsSelected, source => source.Ignore())
               .ForMember(target => target.ProgramMode, source => source.Ignore())
               .ForMember(target => target.CustomerAreaId, source => source.Ignore())
               .ForMember(target => target.Parameters, source => source.Ignore())
               .ForMember(target => target.ParameterGroups, source => source.Ignore())
               .ForMember(target => target.ControlParameters, source => source.Ignore())
               ;
        }
    }
}
