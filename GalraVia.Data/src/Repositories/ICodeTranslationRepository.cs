using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface ICodeTranslationRepository : IBaseEntityRepository<CodeTranslation>, IRepositoryLong<CodeTranslation>
    {
        /// <summary>
        /// Returns only the translations that belong to GalraVia, not the whole table.
        /// </summary>
        IList<CodeTranslation> GetGalraViaTranslations();
    }
}
