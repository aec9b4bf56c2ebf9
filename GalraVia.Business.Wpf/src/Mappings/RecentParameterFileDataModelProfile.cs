/*
 * Defines AutoMapper maps in both directions between recent parameter file data models and recent
 * parameter file entities. Each map copies the same four members by name: FileLocation, Filename,
 * FW and Moduletype.
 */
using AutoMapper;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf.DataModels;

namespace GalraVia.Business.Wpf.Mappings
{
    public class RecentParameterFileDataModelProfile : Profile
    {
        public RecentParameterFileDataModelProfile()
        {
            // Model-to-entity direction, with each member mapped explicitly from its same-named
            // source member.
            CreateMap<RecentParameterFileDataModel, RecentParameterFile>()
                .ForMember(t => t.FileLocation, source => source.MapFrom(s => s.FileLocation))
                .ForMember(t => t.Filename, source => source.MapFrom(s => s.Filename))
                .ForMember(t => t.FW, source => source.MapFrom(s => s.FW))
                .ForMember(t => t.Moduletype, source => source.MapFrom(s => s.Moduletype));

            // Mirror of the map above, so a member added to one direction needs the same entry
            // here to survive a round trip.
            CreateMap<RecentParameterFile, RecentParameterFileDataModel>()
              .ForMember(t => t.FileLocation, source => source.MapFrom(s => s.FileLocation))
              .ForMember(t => t.Filename, source => source.MapFrom(s => s.Filename))
              .ForMember(t => t.FW, source => source.MapFrom(s => s.FW))
              .ForMember(t => t.Moduletype, source => source.MapFrom(s => s.Moduletype));
        }
    }
}
