/*
 * Supplies the connected-devices screen model with values from stored application settings.
 * InitModel and Refresh both hand the caller's model to InternalRefresh, which loads the settings
 * through the injected SettingsService and copies the search-for-devices-at-start flag onto it, so
 * both calls give the same result. The parameter file, program mode and state machine arguments
 * are accepted but not read.
 */
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Entities.FileSystem;
using GalraVia.Models.Wpf;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Data;
using AutoMapper;
using GalraVia.Business.Services;

namespace GalraVia.Business.Wpf.Implementation
{
    public class ChooseConnectedDevicesFacade
        : AbstractBusinessFacade, IChooseConnectedDevicesFacade
    {
        /// <summary>
        /// Source of the persisted settings, loaded anew on every initialise or refresh rather than
        /// cached here.
        /// </summary>
        private readonly SettingsService _settingsService;

        public ChooseConnectedDevicesFacade(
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

        #region IScreenFacade<ChooseConnectedDevicesModel> Members

        public ChooseConnectedDevicesModel InitModel(
            ChooseConnectedDevicesModel model,    
            ParameterFile parameterFile, 
            ProgramMode programMode,
            StateMachine stateMachine)
        {
            model = InternalRefresh(model, parameterFile);

            return model;
        }

        public ChooseConnectedDevicesModel Refresh(
            ChooseConnectedDevicesModel model,   
            ParameterFile parameterFile, 
            ProgramMode programMode,
            StateMachine stateMachine)
        {
            model = InternalRefresh(model, parameterFile);

            return model;
        }

        #endregion

        /// <summary>
        /// Mutates and returns the same model instance, so the argument and the return value are
        /// the same object; a null model would throw on the assignment.
        /// </summary>
        private ChooseConnectedDevicesModel InternalRefresh(
            ChooseConnectedDevicesModel model,
            ParameterFile parameterFile)
        {
            SettingsSaveModel settings = _settingsService.Load();

            model.SearchForDevicesAtStart = settings.SearchForDevicesAtStart;

            return model;
        }
    }
}
