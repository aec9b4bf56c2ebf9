/*
 * Serves the firmware-selection screen model through the same InitModel and Refresh pair used by
 * the other screen facades. Both calls go through InternalRefresh, which loads the settings via
 * SettingsService and returns the caller's model as it came in, without copying any setting onto
 * it. The parameter file, program mode and state machine arguments are not read.
 */
using GalraVia.Business.Wpf.Interfaces;
using LanriRen.QUALARO.Data;
using AutoMapper;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Shared.Enums;
using GalraVia.Business.Services;

namespace GalraVia.Business.Wpf.Implementation
{
    public class ChooseFirmwareFacade
        : AbstractBusinessFacade, IChooseFirmwareFacade
    {
        private readonly SettingsService _settingsService;

        public ChooseFirmwareFacade(
            IUnitOfWorkFactory unitOfWorkFactory,
            IApplicationServiceContext serviceContext,
            IMapper mappingEngine,
            SettingsService settingsService)
            : base(
                unitOfWorkFactory,
                serviceContext,
                mappingEngine)
        {
            _settingsService = settingsService;
        }

        #region IScreenFacade<ChooseFirmwareModel> Members

        public ChooseFirmwareModel InitModel(ChooseFirmwareModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = InternalRefresh(model, parameterFile);

            return model;
        }

        public ChooseFirmwareModel Refresh(ChooseFirmwareModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = InternalRefresh(model, parameterFile);

            return model;
        }

        #endregion

        private ChooseFirmwareModel InternalRefresh(
            ChooseFirmwareModel model,
            ParameterFile parameterFile)
        {          
            // The loaded settings are not kept; only whatever Load itself does takes effect, and
            // an exception from it propagates out of InitModel or Refresh.
            _settingsService.Load();

            return model;
        }
    }
}
