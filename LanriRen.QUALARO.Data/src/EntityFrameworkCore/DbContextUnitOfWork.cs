using System.Data;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace LanriRen.QUALARO.Data.EntityFrameworkCore
{
    /// <summary>
    /// A DbContext inside one transaction: on Dispose the changes are saved and committed if
    /// Complete was called, otherwise rolled back; the context is disposed either way.
    /// </summary>
    public class DbContextUnitOfWork : UnitOfWork
    {
        private readonly IDbContextTransaction _transaction;

        public DbContextUnitOfWork(DbContext context, IsolationLevel isolationLevel)
        {
            Context = context;
            _transaction = Context.Database.BeginTransaction(isolationLevel);
        }

        public DbContext Context { get; }

        public override void Flush()
        {
            Context.SaveChanges();
        }

        public override void Dispose()
        {
            try
            {
                if (IsComplete)
                {
                    Context.SaveChanges();
                    _transaction.Commit();
                }
                else
                {
                    _transaction.Rollback();
                }
            }
            finally
            {
                _transaction.Dispose();
                Context.Dispose();
            }
        }
    }
}
