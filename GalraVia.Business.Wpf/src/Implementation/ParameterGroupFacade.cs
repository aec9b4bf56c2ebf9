/*
 * Loads parameter groups from the database through ParameterGroupsService and maps them to
 * ParameterGroupModel lists with AutoMapper. One overload looks groups up by code and version, the
 * other by electronic id. Each opens its own unit of work, hands it to the service and disposes it
 * on return. No unit of work is shared between calls.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Entities;
using System.ComponentModel.DataAnnotations;
using System.Windows;
using GalraVia.Models.DataModels;
namespace GalraVia.Business.Wpf.Implementation
{
    public class ParameterGroupFacade : AbstractBusinessFacade, IParameterGroupFacade
    {
        private ParameterGroupsService _parameterService;
        public ParameterGroupFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, ParameterGroupsService parameterService) 
            : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            _parameterService = parameterService;
        }

        /// <summary>
        /// ParameterGroupsを取得
        /// </summary>
        public List<ParameterGroupModel> GetParameterGroupsFromDB(string code, string version)
        {
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create())
            {
                // Map runs inside the using block, so the service result is converted before the
                // unit of work is disposed.
                return _mappingEngine.Map<List<ParameterGroupModel>>(_parameterService.GetParameterGroups(unitOfWork, code, version));
            }
        }
        /// <summary>
        /// ParameterGroupsを取得
        /// </summary>
        public List<ParameterGroupModel> GetParameterGroupsFromDB(long electronicId)
        {
            // Same pattern as the code/version overload, keyed by electronicId instead.
            using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create())
            {
                return _mappingEngine.Map<List<ParameterGroupModel>>(_parameterService.GetParameterGroups(unitOfWork, electronicId));
            }
        }
    }
}
