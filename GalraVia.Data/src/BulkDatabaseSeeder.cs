/*
 * Seeder derived from the development seeder that adds nothing of its own.
 */
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Cryptography;

namespace GalraVia.Data
{
    public class BulkDatabaseSeeder : DevelopmentDatabaseSeeder
    {
        public BulkDatabaseSeeder(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICryptoService cryptoService) : base(unitOfWork, repositoryFactory, cryptoService)
        {
        }

        public override void Seed()
        {
            // Runs the development seeding, whose override is empty, so nothing is written.
            base.Seed();
        }
    }
}
