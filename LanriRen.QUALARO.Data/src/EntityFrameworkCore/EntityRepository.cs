using System.Collections.Generic;
using System.Linq;
using LanriRen.QUALARO.Data.Base;
using LanriRen.QUALARO.Entities;
using Microsoft.EntityFrameworkCore;

namespace LanriRen.QUALARO.Data.EntityFrameworkCore
{
    /// <summary>
    /// Repository over the DbContext of its unit of work; changes are saved when the unit of work
    /// is flushed or completed.
    /// </summary>
    public abstract class EntityRepository<T, TKey> : RepositoryBase<T, TKey> where T : AbstractEntity<TKey>
    {
        protected EntityRepository(IUnitOfWork unitOfWork)
        {
            UnitOfWork = unitOfWork;
        }

        public override IUnitOfWork UnitOfWork { get; set; }

        /// <summary>
        /// The context of the current unit of work.
        /// </summary>
        protected DbContext CurrentSession
        {
            get { return ((DbContextUnitOfWork)UnitOfWork).Context; }
        }

        public override void Add(T item)
        {
            CurrentSession.Set<T>().Add(item);
        }

        public override void Add(T[] items)
        {
            CurrentSession.Set<T>().AddRange(items);
        }

        public override void Add(T item, TKey suppliedId)
        {
            item.Id = suppliedId;
            Add(item);
        }

        public override void Update(T item)
        {
            CurrentSession.Set<T>().Update(item);
        }

        public override void Delete(T item)
        {
            CurrentSession.Set<T>().Remove(item);
        }

        public override void Delete(TKey key)
        {
            Delete(GetById(key));
        }

        public override T GetById(TKey id)
        {
            return CurrentSession.Set<T>().Find(id);
        }

        /// <summary>
        /// With lazy-loading proxies enabled on the context, the found entity is the proxy.
        /// </summary>
        public override T GetProxyById(TKey id)
        {
            return GetById(id);
        }

        public override IEnumerable<T> GetAllUnrestricted()
        {
            return CurrentSession.Set<T>().ToList();
        }

        /// <summary>
        /// Entities carry no deletion mark, so every stored entity is undeleted.
        /// </summary>
        public override IList<T> GetAllUndeleted()
        {
            return CurrentSession.Set<T>().ToList();
        }

        public override IList<T> Query(IQueryObject<T> query)
        {
            return Apply(query).ToList();
        }

        public override IList<TResult> Query<TResult>(IQueryObject<T, TResult> query)
        {
            return Apply(query).Select(query.GetSelect()).ToList();
        }

        public override int Count(IQueryObject<T> query)
        {
            return CurrentSession.Set<T>().Count(query.GetQueryable());
        }

        public override bool Any(IQueryObject<T> query)
        {
            return CurrentSession.Set<T>().Any(query.GetQueryable());
        }

        public override T FirstOrDefault(IQueryObject<T> query)
        {
            return Apply(query).FirstOrDefault();
        }

        public override TResult FirstOrDefault<TResult>(IQueryObject<T, TResult> query)
        {
            return Apply(query).Select(query.GetSelect()).FirstOrDefault();
        }

        /// <summary>
        /// Filters and orders by the query object; skip and take apply only when set (not -1).
        /// </summary>
        private IQueryable<T> Apply(IQueryObject<T> query)
        {
            IQueryable<T> result = CurrentSession.Set<T>().Where(query.GetQueryable()).OrderBy(query.GetOrderBy());
            if (query.GetSkip() >= 0)
            {
                result = result.Skip(query.GetSkip());
            }

            if (query.GetTake() >= 0)
            {
                result = result.Take(query.GetTake());
            }

            return result;
        }
    }
}
