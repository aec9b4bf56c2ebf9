/*
 * Base for concrete queries: subclasses supply the filter through GetQueryable and can build it
 * with the protected And and Or helpers, which keep one running combined expression. Paging is
 * fixed at construction, and ordering defaults to the entity Id. The three-parameter variant adds
 * an abstract projection for queries that return TResult.
 */
using System;
using System.Linq.Expressions;
using LinqKit;
using LanriRen.QUALARO.Entities;

namespace LanriRen.QUALARO.Data
{
    public abstract class QueryObject<TEntity,TKey> : IQueryObject<TEntity>
        where TEntity : AbstractEntity<TKey>
    {
        /// <summary>
        /// Holds the running filter built by And and Or; it starts null, so the first call simply
        /// adopts the expression it is given.
        /// </summary>
        private Expression<Func<TEntity, bool>> _query;
        private int _take;
        private int _skip;
        public abstract Expression<Func<TEntity, bool>> GetQueryable();
        public QueryObject()
        {
            // Without explicit paging, both values stay at -1, which GetTake and GetSkip then
            // return unchanged.
            _take = -1;
            _skip = -1;
        }
        public QueryObject(int take,int skip )
        {
            _take = take;
            _skip = skip;
        }
        public virtual Expression<Func<TEntity, object>> GetOrderBy()
        {
            var param = Expression.Parameter(typeof(TEntity), "x");
            // Builds x => (object)x.Id from the Id getter declared on AbstractEntity<TKey>; the
            // Convert boxes value-type keys such as int so the lambda fits Func<TEntity, object>.
            return Expression.Lambda<Func<TEntity, object>>(Expression.Convert(Expression.Property(param, typeof(AbstractEntity<TKey>).GetMethod("get_Id", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, new Type[] { }, null)), typeof(object)), param);
        }
        protected Expression<Func<TEntity, bool>> And(Expression<Func<TEntity, bool>> query)
        {
            // Calls combine in order with LinqKit, and Expand inlines any nested Invoke in the new
            // expression; for example And(a), And(b), Or(c) yields (a && b) || c.
            return _query =
                _query == null ? query : _query.And(query.Expand());
        }

        protected Expression<Func<TEntity, bool>> Or(Expression<Func<TEntity, bool>> query)
        {
            return _query =
                _query == null ? query : _query.Or(query.Expand());
        }

        public Expression<Func<TEntity, bool>> And(IQueryObject<TEntity> queryObject)
        {
            // Merges the other query object's current filter into this object's running expression
            // and returns the combined result.
            return And(queryObject.GetQueryable());
        }

        public Expression<Func<TEntity, bool>> Or(IQueryObject<TEntity> queryObject)
        {
            return Or(queryObject.GetQueryable());
        }


        public virtual int GetTake()
        {
            return _take;
        }

        public virtual int GetSkip()
        {
            return _skip;
        }
    }

    public abstract class QueryObject<TEntity, TResult, TKey> : QueryObject<TEntity,TKey>, IQueryObject<TEntity, TResult>
        where TEntity : AbstractEntity<TKey>
    {
        public abstract Expression<Func<TEntity, TResult>> GetSelect();

        public QueryObject()
        {
        }

        public QueryObject(int take, int skip):base(take,skip)
        {
        }
    }
}
