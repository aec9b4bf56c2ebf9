/*
 * Exposes Article entities keyed by long through IArticleRepository; the constructor only hands
 * the unit of work to the EntityRepository base, which supplies all access.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ArticleRepository : 
        EntityRepository<Article, long>, 
        IArticleRepository
    {
        public ArticleRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
    }
}
