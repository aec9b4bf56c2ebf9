/*
 * Prepares the firmware-update overlay model for its screen. Initial setup and each later refresh
 * both go through one shared routine, which reloads the settings and returns the model it was
 * given.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using LanriRen.QUALARO.Data;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Shared.Enums;

namespace GalraVia.Business.Wpf.Implementation
{
    public class FirmwareupdateOverlayFacade : AbstractBusinessFacade, IFirmwareupdateOverlayFacade, IScreenFacade<FirmwareupdateOverlayModel>
    {
        private readonly SettingsService _settingsService;

        public FirmwareupdateOverlayFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, SettingsService settingsService)
                : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            this._settingsService = settingsService;
        }

        /// <summary>
        /// Only the model and parameter file are passed on. The program mode and state machine
        /// belong to the IScreenFacade signature but are not read here.
        /// </summary>
        public FirmwareupdateOverlayModel InitModel(FirmwareupdateOverlayModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = this.InternalRefresh(model, parameterFile);
            return model;
        }

        public FirmwareupdateOverlayModel Refresh(FirmwareupdateOverlayModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model = this.InternalRefresh(model, parameterFile);
            return model;
        }

        /// <summary>
        /// Calls Load on the settings service on every init and refresh. The model is returned
        /// unchanged, and parameterFile is not used.
        /// </summary>
        private FirmwareupdateOverlayModel InternalRefresh(FirmwareupdateOverlayModel model, ParameterFile parameterFile)
        {
            _settingsService.Load();

            return model;
        }
    }
}
