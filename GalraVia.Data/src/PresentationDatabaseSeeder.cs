/*
 * Presentation seeder built on the base seeder, adding no data of its own.
 */
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Cryptography;

namespace GalraVia.Data
{
    public class PresentationDatabaseSeeder : BaseDatabaseSeeder
    {
        public PresentationDatabaseSeeder(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICryptoService cryptoService) : base(unitOfWork, repositoryFactory, cryptoService)
        {
        }

        public override void Seed()
        {
            // Defers to the base Seed, which is empty, so nothing is written.
            base.Seed();
        }
    }
}
