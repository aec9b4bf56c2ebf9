/*
 * Registers an AutoMapper map from Parameter entities to boolean parameter models.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;

namespace GalraVia.Business.Wpf.Mappings
{
    public class BooleanParameterProfile : Profile
    {
        public BooleanParameterProfile()
        {
            // Shared members come from the Parameter-to-ParameterModel map, and Range is not set
            // by this map.
            CreateMap<Parameter, BooleanParameterModel>()
                .IncludeBase<Parameter, ParameterModel>()
                .ForMember(target => target.Range, source => source.Ignore());
        }
    }
}
