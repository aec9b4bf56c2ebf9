/*
 * Registers two-way AutoMapper maps between the saved settings form and the settings model, naming
 * eight members explicitly in each direction.
 */
using AutoMapper;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf.Settings;

namespace GalraVia.Business.Wpf.Mappings
{
    public class SettingSaveModelProfile : Profile
    {
        public SettingSaveModelProfile()
        {
            CreateMap<SettingsSaveModel, SettingsModel>()
                    .ForMember(t => t.DeviceInterfaces, source => source.MapFrom(s => s.DeviceInterfaces))
                    .ForMember(t => t.SavePath, source => source.MapFrom(s => s.SavePath))
                    .ForMember(t => t.LinearizationSavePath, source => source.MapFrom(s => s.LinearizationSavePath))
                    .ForMember(t => t.CustomDatabaseFilePath, source => source.MapFrom(s => s.CustomDatabaseFilePath))
                    .ForMember(t => t.LastOpenedVersion, source => source.MapFrom(s => s.LastOpenedVersion))
                    .ForMember(t => t.SearchForDevicesAtStart, source => source.MapFrom(s => s.SearchForDevicesAtStart))
                    .ForMember(t => t.CultureInfo, source => source.MapFrom(s => s.CultureInfo))
                    .ForMember(t => t.IsLicenseAgreementAccept, source => source.MapFrom(s => s.IsLicenseAgreementAccept));

            // Names the same eight members as the first map. AutoMapper also maps same-named
            // members by convention, so a member added with the same name to both types is copied
            // even if it is not listed here.
            CreateMap<SettingsModel, SettingsSaveModel>()
                    .ForMember(t => t.DeviceInterfaces, source => source.MapFrom(s => s.DeviceInterfaces))
                    .ForMember(t => t.SavePath, source => source.MapFrom(s => s.SavePath))
                    .ForMember(t => t.LinearizationSavePath, source => source.MapFrom(s => s.LinearizationSavePath))
                    .ForMember(t => t.CustomDatabaseFilePath, source => source.MapFrom(s => s.CustomDatabaseFilePath))
                    .ForMember(t => t.LastOpenedVersion, source => source.MapFrom(s => s.LastOpenedVersion))
                    .ForMember(t => t.SearchForDevicesAtStart, source => source.MapFrom(s => s.SearchForDevicesAtStart))
                    .ForMember(t => t.CultureInfo, source => source.MapFrom(s => s.CultureInfo))
                    .ForMember(t => t.IsLicenseAgreementAccept, source => source.MapFrom(s => s.IsLicenseAgreementAccept));
        }
    }
}
