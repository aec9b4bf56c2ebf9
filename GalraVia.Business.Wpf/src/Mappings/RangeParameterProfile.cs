/*
 * Maps Parameter entities to range parameter models, building Range from the parameter's numeric
 * valid values.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Models.Wpf.Parameters;
using System.Linq;

namespace GalraVia.Business.Wpf.Mappings
{
    public class RangeParameterProfile : Profile
    {

        public RangeParameterProfile()
        {
            // ValidDataValues is split on semicolons, so "0;10" gives ["0","10"], and passed to
            // GetNamedValue with the valid values cast to the double base type.
            CreateMap<Parameter, RangeParameterModel>()
            .IncludeBase<Parameter, ParameterModel>()
            .ForMember(target => target.Range, source => source.MapFrom(x => BaseRangeParameterModelProfile<double>.GetNamedValue(x, x.ValidDataValues.Split(';').ToList(), x.ParameterValidValues.Cast<BaseParameterValidValue<double>>())));
        }
    }
}
