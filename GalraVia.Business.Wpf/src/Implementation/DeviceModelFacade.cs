/*
 * Exposes device-model description lookup to the WPF layer by forwarding a name to the injected
 * DeviceModelService; it keeps no state of its own beyond that service.
 */
using AutoMapper;
using GalraVia.Business.Wpf.Interfaces;
using LanriRen.QUALARO.Data;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.ChooseConnectedDevices;
using GalraVia.Business.Services;

namespace GalraVia.Business.Wpf.Implementation
{
    public class DeviceModelFacade
        : AbstractBusinessFacade, IDeviceModelFacade
    {
        private DeviceModelService _deviceModelService;

        public DeviceModelFacade(
            IUnitOfWorkFactory unitOfWorkFactory,
            IApplicationServiceContext serviceContext,
            IMapper mappingEngine,
            DeviceModelService deviceModelService)
            : base(
                unitOfWorkFactory,
                serviceContext,
                mappingEngine)
        {
            _deviceModelService = deviceModelService;
        }

        /// <summary>
        /// Returns exactly what the service returns for the name, including its handling of unknown
        /// or null names.
        /// </summary>
        public string GetDescriptionForName(string name)
        {
            return _deviceModelService.GetDescriptionForName(name);
        }
    }
}
