/*
 * Answers device-id questions for the WPF layer. Each method opens its own unit of work from the
 * factory with default settings and hands it to ElectronicTypeService, which does the actual
 * lookup.
 */
using AutoMapper;
using GalraVia.Business.Services;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Business.Wpf.Implementation
{
    public class DeviceIdFacade : AbstractBusinessFacade, IDeviceIdFacade
    {
        private readonly ElectronicTypeService _electronicTypeService;

        public DeviceIdFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, ElectronicTypeService electronicTypeService)
                : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            this._electronicTypeService = electronicTypeService;
        }

        /// <summary>
        /// Prüft, ob zwei Device_IDs kompatibel zueinander sind, d.h. ob sie von der gleichen Gruppe elektrischer Typen unterstützt werden.
        /// </summary>
        /// <returns>True, wenn die DeviceIds kompatibel sind, False, falls nicht.</returns>
        public bool DeviceIdsAreCompatible(int? deviceId1, int? deviceId2)
        {
            // Equal non-null ids count as compatible without touching the database. Two nulls fall
            // through to the service, where each null becomes 0, so (null, null) is checked as (0,
            // 0) and (5, null) as (5, 0).
            if (deviceId1 == deviceId2 && deviceId1 != null)
            {
                return true;
            }

            using (var uow = _unitOfWorkFactory.Create())
            {
                return _electronicTypeService.DeviceIdsAreCompatible(uow, deviceId1 ?? 0, deviceId2 ?? 0);
            }
        }

        /// <summary>
        /// The id is passed to the service as is, so a null is not turned into 0 here as it is in
        /// the compatibility check.
        /// </summary>
        public string GetDeviceIdGroupName(int? deviceId)
        {
            using (var uow = _unitOfWorkFactory.Create())
            {
                return _electronicTypeService.GetDeviceIdGroupName(uow, deviceId);
            }
        }
    }
}
