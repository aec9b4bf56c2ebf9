/*
 * Boots the business layer in a fresh temporary folder and checks two things: the SQLite file
 * appears where the settings point, and two services can query their repositories.
 */
using System.IO;
using System.Reflection;
using GalraVia.Business;
using GalraVia.Business.Services;
using LanriRen.QUALARO.Data;
using Xunit;

namespace GalraVia.Tests.Business
{
    [Collection("Database")]
    public class BusinessStartTests
    {
        [Fact]
        public void BootCreatesTheDatabaseFromTheSettingsAndServicesReachTheirRepositories()
        {
            using (var business = new BusinessKernel())
            {
                // The schema is created once per process; let this kernel's factory create it.
                typeof(GalraVia.Data.EntityFrameworkCore.UnitOfWorkFactory)
                    .GetField("_init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);

                business.Get<BusinessBootstrapper>().Boot();

                Assert.True(File.Exists(Path.Combine(business.Folder, "GalraVia.db")));
                using (IUnitOfWork uow = business.Get<IUnitOfWorkFactory>().Create())
                {
                    // Seeding is off in BusinessKernel, so the tables are expected to exist but be
                    // empty: no error reactions, and no customer area with id 1.
                    Assert.Empty(business.Get<ErrorReactionService>().GetAll(uow));
                    Assert.Null(business.Get<CustomerAreaService>().GetCustomerAreaById(uow, 1));
                }
            }
        }
    }
}
