/*
 * ErrorReaction repository whose only added member returns every error reaction as a List.
 */
using System.Collections.Generic;
using LanriRen.QUALARO.Data;
using GalraVia.Entities;

namespace GalraVia.Data.Repositories
{
    public interface IErrorReactionRepository : IBaseEntityRepository<ErrorReaction>, IRepositoryLong<ErrorReaction>
    {
        List<ErrorReaction> GetAll();
    }
}
