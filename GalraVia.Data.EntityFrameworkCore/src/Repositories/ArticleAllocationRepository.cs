/*
 * Repository for ArticleAllocation entities keyed by long; it declares only a constructor, so all
 * data access comes from the generic EntityRepository base.
 */
using GalraVia.Data.Repositories;
using GalraVia.Entities;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore.Repositories
{
    public class ArticleAllocationRepository : 
        EntityRepository<ArticleAllocation, long>, 
        IArticleAllocationRepository
    {
        public ArticleAllocationRepository(IUnitOfWork unitOfWork)
            : base(unitOfWork)
        {
        }
    }
}
