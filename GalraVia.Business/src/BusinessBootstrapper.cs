/*
 * Starts and stops the business layer once per instance. Boot first boots the data layer with the
 * seed flag and then initializes the unit-of-work factory; Shutdown reverses this. The
 * _isInitialized flag keeps either sequence from running twice in a row.
 */
using GalraVia.Data;
using GalraVia.Data.EntityFrameworkCore;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared;
using NLog;

namespace GalraVia.Business
{
    public class BusinessBootstrapper : IBootstrapper
    {
        protected static readonly Logger _logger = LogManager.GetLogger(typeof(BusinessBootstrapper).FullName);
        protected bool _isInitialized;
        protected readonly DataBootstrapper _dataBootstrapper;
        protected readonly IApplicationServiceContext _settings;
        private readonly IUnitOfWorkFactory _unitOfWorkFactory;

        public BusinessBootstrapper(IUnitOfWorkFactory unitOfWorkFactory, DataBootstrapper dataBootstrapper, IApplicationServiceContext settings)
        {
            this._dataBootstrapper = dataBootstrapper;
            this._settings = settings;
            _unitOfWorkFactory = unitOfWorkFactory;
        }

        public void Boot()
        {
            // Takes the seed flag from the configured settings.
            this.Boot(_settings.Settings.Seed);
        }

        public void Boot(bool seed)
        {
            _logger.Info("Boot: " + seed);
            // A second Boot call is logged but does nothing, so its seed value is ignored.
            if (!_isInitialized)
            {
                this._dataBootstrapper.Boot(seed);
                InitApplication();
                _isInitialized = true;
            }
        }

        /// <summary>
        /// Casts to the EF Core UnitOfWorkFactory, so any other IUnitOfWorkFactory implementation
        /// makes Boot throw InvalidCastException; it runs only after the data layer has booted.
        /// </summary>
        public virtual void InitApplication()
        {
          ((UnitOfWorkFactory)_unitOfWorkFactory).Init();
        }

        public void Shutdown()
        {
            if (_isInitialized)
            {
                this._dataBootstrapper.Shutdown();
                ShutdownApplication();
                _isInitialized = false;
            }
        }

        /// <summary>
        /// Empty hook that subclasses can override; it runs after the data layer has shut down.
        /// </summary>
        public virtual void ShutdownApplication()
        {
         
        }
    }
}
