using AutoMapper;
using GalraVia.Entities;
using GalraVia.Hardware.Models;

namespace GalraVia.Business.Wpf.Mappings
{
    /// <summary>
    /// Maps a parameter set statement to the statement display model, reusing the base Statement
    /// mapping for its members.
    /// </summary>
    public class ParameterSetStatementProfile : Profile
    {
        public ParameterSetStatementProfile()
        {
            // using includebase only works because Statement and StatementModel have no other properties

            CreateMap<ParameterSetStatement, StatementModel>().IncludeBase<Statement, StatementModel>();
        }
    }
}
