using System;
using System.Collections.Generic;
using LanriRen.QUALARO.Entities;

namespace LanriRen.QUALARO.Data
{
    /// <summary>
    /// This is the base interface for repository implementation
    /// </summary>
    /// <typeparam name="T">Any type that inherits from AbstractEntity</typeparam>
    public interface IRepository<T,TKey> where T : AbstractEntity<TKey>
    {
        /// <summary>
        /// On Entity Adding event is fired when ever a new entity is added
        /// </summary>
        event EventHandler<AddOrUpdateEventArgs> OnEntityAdding;
        /// <summary>
        /// On Entity Updating event is fired when ever an existing entity is updated
        /// </summary>
        event EventHandler<AddOrUpdateEventArgs> OnEntityUpdating;

        /// <summary>
        /// The unit of work this repository's changes belong to.
        /// </summary>
        IUnitOfWork UnitOfWork { get; set; }
        void Add(T item);
        void Add(T[] items);
        /// <summary>
        /// Returns a list of all entities.
        /// This query does not apply any security or permission filtering.
        /// Please ensure you use wisely when using this method
        /// </summary>
        /// <returns></returns>
        IEnumerable<T> GetAllUnrestricted();
        T GetById(TKey id);
        void Delete(TKey key);
        void Delete(T item);
        void Update(T item);
        /// <summary>
        /// Inserts with an explicit key, for data whose identity is already fixed elsewhere.
        /// </summary>
        void Add(T item, TKey suppliedId);
        T GetProxyById(TKey id);
        /// <summary>
        /// Returns only entities not marked deleted, unlike GetAllUnrestricted.
        /// </summary>
        IList<T> GetAllUndeleted();
        IList<T> Query(IQueryObject<T> query);
        IList<TResult> Query<TResult>(IQueryObject<T, TResult> query);
        int Count(IQueryObject<T> query);
        T FirstOrDefault(IQueryObject<T> query);
        /// <summary>
        /// Projects the first match through the query's select expression.
        /// </summary>
        TResult FirstOrDefault<TResult>(IQueryObject<T, TResult> query);
        bool Any(IQueryObject<T> query);
    }
}
