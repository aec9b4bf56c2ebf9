using System.Data;
using Microsoft.EntityFrameworkCore;

namespace LanriRen.QUALARO.Data.EntityFrameworkCore
{
    /// <summary>
    /// Each unit of work gets a new context from the derived factory.
    /// </summary>
    public abstract class UnitOfWorkFactory : IUnitOfWorkFactory
    {
        protected abstract DbContext CreateDBContext();

        public IUnitOfWork Create()
        {
            return Create(IsolationLevel.ReadCommitted);
        }

        public IUnitOfWork Create(IsolationLevel isolationLevel)
        {
            return new DbContextUnitOfWork(CreateDBContext(), isolationLevel);
        }
    }
}
