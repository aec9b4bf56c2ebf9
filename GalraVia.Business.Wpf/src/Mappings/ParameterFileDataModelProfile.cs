/*
 * Configures AutoMapper conversions between the stored parameter-file form and the WPF working
 * model in both directions, plus element maps for error reactions and parameter pairs. Reading
 * turns the stored list of key/value pairs into a dictionary and wraps the firmware string, module
 * type and path in objects. Writing rebuilds the pair list from the live parameters, filtered by
 * program mode. The write direction calls back into the mapper for nested lists, so those element
 * maps must be configured with it.
 */
using AutoMapper;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.SharedModels;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GalraVia.Business.Wpf.Mappings
{
    /// <summary>
    /// Holds no state: the constructor registers the maps, and the two helpers run inside the map
    /// expressions each time a mapping executes.
    /// </summary>
    public class ParameterFileDataModelProfile : Profile
    {
        /// <summary>
        /// On reading, a null FW gives a null Firmware; otherwise the string is parsed by
        /// System.Version, so "1.2.3" becomes version 1.2.3 and a malformed string throws. A Module
        /// is created even when Moduletype is null. The stored parameter pairs reach the model only
        /// through FileDataParameter.
        /// </summary>
        public ParameterFileDataModelProfile()
        {
            // This maps the stored form to the working model. The error reactions are copied into
            // the File properties only, and the live models stay empty.
            CreateMap<ParameterFileDataModel, Models.Wpf.DataModels.ParameterFile>()
                .ForMember(t => t.Firmware, source => source.MapFrom(s => s.FW == null ? null : new Firmware() { Version = new System.Version(s.FW) }))
                .ForMember(t => t.Module, source => source.MapFrom(s => new Module() { ModuleType = (Shared.Enums.ModuleType?)s.Moduletype }))
                .ForMember(t => t.FileDataParameter, source => source.MapFrom(s => GetParameterDictionary(s.Parameters)))
                .ForMember(t => t.Filename, source => source.MapFrom(s => new FileInfo(s.Filename)))
                .ForMember(t => t.DeviceCode, source => source.MapFrom(s => s.DeviceCode))
                .ForMember(t => t.DeviceId, source => source.MapFrom(s => s.DeviceId))
                .ForMember(t => t.VendorId, source => source.MapFrom(s => s.VendorId))
                .ForMember(t => t.IsIOLinkDevice, source => source.MapFrom(s => s.IsIOLinkDevice))
                .ForMember(t => t.Parameters, source => source.Ignore())
                .ForMember(t => t.ConnectedBaudRate, source => source.Ignore())
                .ForMember(t => t.ConnectedComPort, source => source.Ignore())
                .ForMember(t => t.IsConnected, source => source.Ignore())
                .ForMember(t => t.HasSaveToValve, source => source.Ignore())
                .ForMember(t => t.ErrorMessage, source => source.Ignore())
                .ForMember(t => t.PIDStatus, source => source.Ignore())
                .ForMember(t => t.DeviceState, source => source.Ignore())
                .ForMember(t => t.CustomerAreaId, source => source.MapFrom(s => s.CustomerAreaId))
                .ForMember(t => t.CustomerAreaName, source => source.MapFrom(s => s.CustomerAreaName))
                .ForMember(t => t.ProgramMode, source => source.MapFrom(s => s.ProgramMode))
                .ForMember(t => t.ErrorReactionModel, source => source.Ignore())
                .ForMember(t => t.ProductionErrorReactionModel, source => source.Ignore())
                .ForMember(t => t.FileProductionErrorReactions, source => source.MapFrom(s => s.ProductionErrorReactions))
                .ForMember(t => t.FileErrorReactions, source => source.MapFrom(s => s.ErrorReactions));
            // On writing, each error reaction list prefers its live model. When the model is null,
            // the copies kept since reading are written back unchanged. Otherwise the model's
            // entries are converted by the context's mapper, which needs an element map to
            // ErrorReactionData such as the one below. Parameters come from the live list, not
            // from FileDataParameter.
            CreateMap<Models.Wpf.DataModels.ParameterFile, ParameterFileDataModel>()
                .ForMember(t => t.FW, source => source.MapFrom(s => s.Firmware.Version.ToString()))
                .ForMember(t => t.Moduletype, source => source.MapFrom(s => (int?)s.Module.ModuleType))
                .ForMember(t => t.Filename, source => source.MapFrom(s => s.Filename.FullName))
                .ForMember(t => t.DeviceCode, source => source.MapFrom(s => s.DeviceCode))
                .ForMember(t => t.DeviceId, source => source.MapFrom(s => s.DeviceId))
                .ForMember(t => t.VendorId, source => source.MapFrom(s => s.VendorId))
                .ForMember(t => t.IsIOLinkDevice, source => source.MapFrom(s => s.IsIOLinkDevice))
                .ForMember(t => t.ProductionErrorReactions, source => source.MapFrom((s, t, m, c) => s.ProductionErrorReactionModel == null ? s.FileProductionErrorReactions : c.Mapper.Map<List<ErrorReactionData>>(s.ProductionErrorReactionModel.ErrorReactions)))
                .ForMember(t => t.ErrorReactions, source => source.MapFrom((s, t, m, c) => s.ErrorReactionModel == null ? s.FileErrorReactions : c.Mapper.Map<List<ErrorReactionData>>(s.ErrorReactionModel.ErrorReactions)))
                .ForMember(t => t.ProgramMode, source => source.MapFrom(s => s.ProgramMode))
                .ForMember(t => t.CustomerAreaId, source => source.MapFrom(s => s.CustomerAreaId))
                .ForMember(t => t.CustomerAreaName, source => source.MapFrom(s => s.CustomerAreaName))
                .ForMember(t => t.Parameters, source => source.MapFrom(s => GetRelevantParameters(s)));
            // AutoAcknowledge and ReactionType are read through Value, so an entry with either
            // left null makes the mapping throw.
            CreateMap<ErrorReactionEntry, ErrorReactionData>()
              .ForMember(t => t.ErrorId, source => source.MapFrom(s => s.ErrorCode))
              .ForMember(t => t.AutoAck, source => source.MapFrom(s => s.AutoAcknowledge.Value))
              .ForMember(t => t.Reaction, source => source.MapFrom(s => s.ReactionType.Value));
            // For string values, embedded NUL characters are stripped, so "AB\0\0" is written as
            // "AB". Values of other types pass through unchanged.
            CreateMap<Models.Wpf.Parameters.ParameterModel, ParameterDataPair>()
                .ForMember(t => t.ParameterKey, source => source.MapFrom(s => s.Name))
                .ForMember(t => t.ParameterValue, source => source.MapFrom(s => (s.DataValue.GetType() == typeof(string) ? ((string)s.DataValue).Replace("\0", "") : s.DataValue)));
        }

        /// <summary>
        /// Builds the write list by chaining lazy filters over file.Parameters. Nothing is
        /// evaluated until the final ToList.
        /// </summary>
        private List<Models.Wpf.Parameters.ParameterModel> GetRelevantParameters(Models.Wpf.DataModels.ParameterFile file)
        {
            // Parameters marked SaveToFile are kept in every mode, and the mode branches below
            // only append to them. A parameter that matches both the base filter and a mode filter
            // appears twice in the result.
            var parameters = file.Parameters.Where(x => x.SaveToFile);

            if (file.ProgramMode == Shared.Enums.ProgramMode.CustomerArea)
            {
                // Parameters flagged for production custom files are added only when the file's
                // customer area is among the parameter's area ids. A null CustomerAreaId becomes
                // -1, so a file with no area only matches parameters listing -1.
                parameters = parameters.Concat(file.Parameters.Where(x => x.GalraViaSaveProdCustomFile && x.CustomerAreaIds.Contains(file.CustomerAreaId ?? -1)));
            }
            // ProgramMode holds one value, so at most one of the two branches runs. Any other mode
            // writes only the SaveToFile parameters.
            if (file.ProgramMode == Shared.Enums.ProgramMode.Diagnose)
            {
                // Diagnose mode appends parameters flagged for the identification file or the
                // production file; a parameter with both flags is still added once here.
                parameters = parameters.Concat(file.Parameters.Where(x => x.GalraViaSaveIdentFile || x.SaveToProductionFile));
            }

            // The result lists the SaveToFile parameters first, followed by the mode-specific
            // ones, each group in source order.
            return parameters.ToList();
        }

        /// <summary>
        /// Used only by the read map to fill FileDataParameter. With pairs A=1, B=2, A=3, the
        /// result holds A=3 and B=2.
        /// </summary>
        private Dictionary<string, string> GetParameterDictionary(List<ParameterDataPair> parameters)
        {
            var dict = new Dictionary<string, string>();
            foreach(var param in parameters)
            {
                // The indexer assignment lets a later entry with the same key overwrite an earlier
                // one instead of throwing, so the last value wins. An empty list gives an empty
                // dictionary.
                dict[param.ParameterKey] = param.ParameterValue;
            }
            return dict;
        }
    }
}
