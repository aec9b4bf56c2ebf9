/*
 * Development seeder built on the base seeder; its Seed override is empty and does not call the
 * base, so it writes nothing.
 */
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Cryptography;

namespace GalraVia.Data
{
    public class DevelopmentDatabaseSeeder : BaseDatabaseSeeder
    {
        public DevelopmentDatabaseSeeder(IUnitOfWork unitOfWork, IRepositoryFactory repositoryFactory, ICryptoService cryptoService) : base(unitOfWork, repositoryFactory, cryptoService)
        {
        }

        public override void Seed()
        {
        }
    }
}
