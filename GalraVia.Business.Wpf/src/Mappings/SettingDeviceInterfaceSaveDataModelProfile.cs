/*
 * Registers AutoMapper maps in both directions between the saved form and the in-memory form of a
 * device interface setting. Activated, Name and Position are named explicitly in each direction.
 */
using AutoMapper;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf.Settings.DataModels;

namespace GalraVia.Business.Wpf.Mappings
{
    public class SettingDeviceInterfaceSaveDataModelProfile : Profile
    {
        public SettingDeviceInterfaceSaveDataModelProfile()
        {
            CreateMap<SettingDeviceInterfaceSaveDataModel, SettingDeviceInterfaceDataModel>()
                    .ForMember(t => t.Activated, source => source.MapFrom(s => s.Activated))
                    .ForMember(t => t.Name, source => source.MapFrom(s => s.Name))
                    .ForMember(t => t.Position, source => source.MapFrom(s => s.Position));

            // The reverse map mirrors the first, so a setting converted to its saved form and back
            // keeps the same three values.
            CreateMap<SettingDeviceInterfaceDataModel, SettingDeviceInterfaceSaveDataModel>()
                    .ForMember(t => t.Activated, source => source.MapFrom(s => s.Activated))
                    .ForMember(t => t.Name, source => source.MapFrom(s => s.Name))
                    .ForMember(t => t.Position, source => source.MapFrom(s => s.Position));
        }
    }
}
