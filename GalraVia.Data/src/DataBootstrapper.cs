/*
 * Prepares the data layer at startup and, when seeding is on, fills the database through a seeder
 * chosen by settings. Boot takes the seed flag from settings, or a caller passes it to Boot(bool).
 * CreateDataBase then opens one unit of work, runs the selected seeder against it and completes
 * it. Any exception is logged and rethrown. Shutdown does nothing.
 */
using GalraVia.Shared.Settings;
using NLog;
using System;
using System.Data;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Cryptography;

namespace GalraVia.Data
{
    public class DataBootstrapper : IBootstrapper
    {
        private static readonly Logger Logger = LogManager.GetLogger(typeof(DataBootstrapper).FullName);

        private readonly IUnitOfWorkFactory _unitOfWorkFactory;
        private readonly IRepositoryFactory _repositoryFactory;
        private readonly ISettings _settings;

        private ICryptoService _cryptoService;

        public DataBootstrapper(IUnitOfWorkFactory unitOfWorkFactory,
                                IRepositoryFactory repositoryFactory,
                                ICryptoService cryptoService,
                                ISettings settings)
        {
            _unitOfWorkFactory = unitOfWorkFactory;
            _repositoryFactory = repositoryFactory;
            _cryptoService = cryptoService;
            _settings = settings;
        }

        public void Boot()
        {
            // Reads the flag from settings; call Boot(bool) to override it.
            Boot(_settings.Seed);
        }

        public void Boot(bool seed)
        {
            try
            {
                CreateDataBase(seed);
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // A bare throw keeps the original stack, so startup still fails after logging.
                throw;
            }
        }

        private void CreateDataBase(bool doSeeding)
        {
            // When false, no unit of work is opened at all.
            if (doSeeding)
            {
                // Passes no specific isolation level, so the unit of work decides.
                using (IUnitOfWork unitOfWork = _unitOfWorkFactory.Create(IsolationLevel.Unspecified))
                {
                    // A Seeder value with no matching case runs no seeder, but the unit of work is
                    // still completed.
                    switch (_settings.Seeder)
                    {
                        case SeederEnum.Base:
                            new BaseDatabaseSeeder(unitOfWork, _repositoryFactory, _cryptoService).Seed();
                            break;
                        case SeederEnum.Development:
                            new DevelopmentDatabaseSeeder(unitOfWork, _repositoryFactory, _cryptoService).Seed();
                            break;
                        case SeederEnum.Bulk:
                            new DevelopmentDatabaseSeeder(unitOfWork, _repositoryFactory, _cryptoService).Seed();
                            break;
                        case SeederEnum.Presentation:
                            new PresentationDatabaseSeeder(unitOfWork, _repositoryFactory, _cryptoService).Seed();
                            break;
                    }
                    // Reached only if the seeder returns normally; on an exception the using block
                    // disposes the unit of work without completing it.
                    unitOfWork.Complete();
                }
            }
        }

        public void Shutdown()
        {
        }
    }
}
