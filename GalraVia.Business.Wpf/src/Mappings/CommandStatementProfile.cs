/*
 * AutoMapper profile mapping CommandStatement entities to StatementModel, reusing the
 * Statement-to-StatementModel mapping for every inherited member.
 */
using GalraVia.Entities;
using AutoMapper;
using GalraVia.Hardware.Models;

namespace GalraVia.Business.Wpf.Mappings
{
    public class CommandStatementProfile : Profile
    {
    
        public CommandStatementProfile()
        {
            this.CreateMap<CommandStatement, StatementModel>()
            .IncludeBase<Statement, StatementModel>();
        }
    }
}
