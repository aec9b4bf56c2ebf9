/*
 * Returns every error reaction the service yields. The unit of work is created with the factory's
 * default settings and is disposed as soon as the list is handed back.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Entities;
using System.Collections.Generic;
using LanriRen.QUALARO.Data;

namespace GalraVia.Business.Wpf.Implementation
{
    public class ErrorReactionFacade : AbstractBusinessFacade, IErrorReactionFacade
    {
        private readonly ErrorReactionService _errorReacionService;

        public ErrorReactionFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, ErrorReactionService errorReacionService)
                : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _errorReacionService = errorReacionService;
        }

        public List<ErrorReaction> GetAll()
        {
            using (var uow = this._unitOfWorkFactory.Create())
            {
                // The List is returned from inside the using block, so it already exists when the
                // unit of work is disposed.
                return this._errorReacionService.GetAll(uow);
            }
        }
    }
}
