/*
 * Base seeder that stores the unit of work, repository factory and crypto service passed in by its
 * creator as protected fields for subclasses.
 */
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Cryptography;

namespace GalraVia.Data
{
    public class BaseDatabaseSeeder : IDatabaseSeeder
    {
        protected readonly IUnitOfWork _unitOfWork;
        protected readonly IRepositoryFactory _repositoryFactory;
        protected readonly ICryptoService _cryptoService;

        public BaseDatabaseSeeder(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICryptoService cryptoSerice)
        {
            _unitOfWork = unitOfWork;
            _repositoryFactory = repositoryFactory;
            _cryptoService = cryptoSerice;
        }

        /// <summary>
        /// Empty by default, so choosing the Base seeder writes no data.
        /// </summary>
        public virtual void Seed()
        {
        }
    }
}
