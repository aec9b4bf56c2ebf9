/*
 * Describes a query as expression trees: a filter, an ordering key, skip and take counts, and
 * optionally a projection to TResult, which repository methods such as Query, Count and Any
 * accept.
 */
using System;
using System.Linq.Expressions;

namespace LanriRen.QUALARO.Data
{
    public interface IQueryObject<TEntity>
    {
        Expression<Func<TEntity, bool>> GetQueryable();
        Expression<Func<TEntity, object>> GetOrderBy();
        int GetSkip();
        int GetTake();
        Expression<Func<TEntity, bool>> And(IQueryObject<TEntity> queryObject);
        Expression<Func<TEntity, bool>> Or(IQueryObject<TEntity> queryObject);
    }

    public interface IQueryObject<TEntity, TResult> : IQueryObject<TEntity>
    {
        Expression<Func<TEntity, TResult>> GetSelect();
    }
}
