/*
 * Moves stored settings to and from the settings screen model using AutoMapper and
 * SettingsService. FillModel maps the loaded settings onto the existing model and then sorts
 * DeviceInterfaces by Position. Save maps the whole model back and stores it.
 */
namespace GalraVia.Business.Wpf.Implementation
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using AutoMapper;

    using LanriRen.QUALARO.Data;

    using global::GalraVia.Business.Services;
    using global::GalraVia.Business.Wpf.Interfaces;
    using global::GalraVia.Entities.FileSystem;
    using global::GalraVia.Models.Wpf.Settings;
    using global::GalraVia.Models.Wpf.Settings.DataModels;

    public class SettingsFacade : AbstractBusinessFacade, ISettingsFacade
    {
        private SettingsService _settingService;

        public SettingsFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, SettingsService settingService)
                : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            this._settingService = settingService;
        }

        public void FillModel(SettingsModel settingsModel)
        {
            Mapper.Map(this._settingService.Load(), settingsModel);
            // A new collection replaces the mapped one. Anything still holding the old
            // DeviceInterfaces instance will not see the sorted order. OrderBy is stable, so equal
            // Positions keep their mapped order.
            settingsModel.DeviceInterfaces = new ObservableCollection<SettingDeviceInterfaceDataModel>(settingsModel.DeviceInterfaces.OrderBy(dI => dI.Position));
        }

        public void Save(SettingsModel settingsModel)
        {
            var entity = (SettingsSaveModel)Mapper.Map(settingsModel, typeof(SettingsModel), typeof(SettingsSaveModel));
            this._settingService.Save(entity);
        }
    }
}
