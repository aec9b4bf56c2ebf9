/*
 * Repository for CodeTranslation entities that adds one query for translations not attached to any
 * electronic type.
 */
using System.Collections.Generic;
using System.Linq;
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class CodeTranslationRepository : EntityRepository<CodeTranslation, long>, ICodeTranslationRepository
    {
        #region Constructors

        public CodeTranslationRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }

        #endregion Constructors

        #region Methods

        public IList<CodeTranslation> GetGalraViaTranslations()
        {
            // Comparing the navigation with null becomes a test for a missing electronic type
            // reference, so type-specific translations are left out; the result is loaded into a
            // list at once.
            return CurrentSession.Set<CodeTranslation>().Where(x => x.ElectronicType == null).ToList();
        }

        #endregion Methods
    }
}
