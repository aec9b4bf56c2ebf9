/*
 * AutoMapper profile mapping ParameterStatement entities to StatementModel, reusing the
 * Statement-to-StatementModel mapping for every inherited member.
 */
using GalraVia.Entities;
using AutoMapper;
using GalraVia.Hardware.Models;

namespace GalraVia.Business.Wpf.Mappings
{
    public class ParameterStatementProfile : Profile
    {
    
        public ParameterStatementProfile()
        {
            this.CreateMap<ParameterStatement, StatementModel>()
            .IncludeBase<Statement, StatementModel>();
        }
    }
}
