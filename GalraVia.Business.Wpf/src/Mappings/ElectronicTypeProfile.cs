/*
 * Defines one AutoMapper map that copies an ElectronicType entity onto a new ElectronicTypeModel:
 * its id, the Has* capability flags, the active flag, the module type and three timing values
 * (life-cycle interval, response timeout and time between sendings). The map is built in the
 * constructor, so it exists as soon as AutoMapper loads this profile into its configuration. The
 * profile keeps no other state.
 */
using AutoMapper;
using GalraVia.Entities;
using GalraVia.Hardware.Models;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Mappings
{
    public class ElectronicTypeProfile : Profile
    {
        #region Constructors

        public ElectronicTypeProfile()
        {
            // Each ForMember pairs a model member with the entity member of the same name, so the
            // copy is one-to-one with no conversion logic. Model members not listed here still
            // fall to AutoMapper's name-matching convention. Adding a flag to this list requires
            // the property on both classes, otherwise the lambdas will not compile.
            this.CreateMap<ElectronicType, ElectronicTypeModel>()
               .ForMember(target => target.Id, source => source.MapFrom(x => x.Id))
               .ForMember(target => target.HasCalibration, source => source.MapFrom(x => x.HasCalibration))
               .ForMember(target => target.HasCheckSum, source => source.MapFrom(x => x.HasCheckSum))
               .ForMember(target => target.HasDisableValve, source => source.MapFrom(x => x.HasDisableValve))
               .ForMember(target => target.HasEnableValve, source => source.MapFrom(x => x.HasEnableValve))
               .ForMember(target => target.HasErrorAcknowledgment, source => source.MapFrom(x => x.HasErrorAcknowledgment))
               .ForMember(target => target.HasLoadFactorySettings, source => source.MapFrom(x => x.HasLoadFactorySettings))
               .ForMember(target => target.HasLockParameter, source => source.MapFrom(x => x.HasLockParameter))
               .ForMember(target => target.HasMinMax, source => source.MapFrom(x => x.HasMinMax))
               .ForMember(target => target.HasProcessValues, source => source.MapFrom(x => x.HasProcessValues))
               .ForMember(target => target.HasResetOperationHourCounter, source => source.MapFrom(x => x.HasResetOperationHourCounter))
               .ForMember(target => target.HasResetParameter, source => source.MapFrom(x => x.HasResetParameter))
               .ForMember(target => target.HasResetProcessValues, source => source.MapFrom(x => x.HasResetProcessValues))
               .ForMember(target => target.HasResetValve, source => source.MapFrom(x => x.HasResetValve))
               .ForMember(target => target.HasSaveParameter, source => source.MapFrom(x => x.HasSaveParameter))
               .ForMember(target => target.HasServiceFile, source => source.MapFrom(x => x.HasServiceFile))
               .ForMember(target => target.HasUnlockParameter, source => source.MapFrom(x => x.HasUnlockParameter))
               .ForMember(target => target.IsActive, source => source.MapFrom(x => x.IsActive))
               .ForMember(target => target.LifeCycleInterval, source => source.MapFrom(x => x.LifeCycleInterval))
               .ForMember(target => target.ResponseTimeOut, source => source.MapFrom(x => x.ResponseTimeOut))
               .ForMember(target => target.TimeBetweenSendings, source => source.MapFrom(x => x.TimeBetweenSendings))
               .ForMember(target => target.ModuleType, source => source.MapFrom(x => x.ModuleType));
        }
        #endregion
    }
}
