/*
 * Maps a stored statement to the hardware-side StatementModel, turning optional source values into
 * a flag paired with a value.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Hardware.Models;

namespace GalraVia.Business.Wpf.Mappings
{
    public class StatementProfile : Profile
    {
        public StatementProfile()
        {
            this.CreateMap<Statement, StatementModel>()
                    .ForMember(target => target.ParameterName, source => source.MapFrom(x => x.ParameterName))
                    .ForMember(target => target.Value, source => source.MapFrom(x => x.Value))
                    .ForMember(target => target.HasExpectedResult, source => source.MapFrom(x => x.ExpectedAnswer != null))
                    .ForMember(target => target.ExpectedResult, source => source.MapFrom(x => x.ExpectedAnswer))
                    .ForMember(target => target.HasSleepInterval, source => source.MapFrom(x => x.WaitTime > 0))
                    .ForMember(target => target.SleepInterval, source => source.MapFrom(x => x.WaitTime ?? 0))
                    .ForMember(target => target.HasAnyResponse, source => source.MapFrom(x => x.HasAnswer))
                    .ForMember(target => target.HasCustomValue, source => source.MapFrom(x => x.HasCustomValue))
                    .ForMember(target => target.IsSetpoint, source => source.Ignore());
        }
    }
}
