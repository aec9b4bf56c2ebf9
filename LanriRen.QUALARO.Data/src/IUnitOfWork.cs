/*
 * Defines a disposable unit of work that can be flushed and marked complete, plus a factory that
 * opens one, optionally with an isolation level.
 */
using System;
using System.Data;

namespace LanriRen.QUALARO.Data
{
    public interface IUnitOfWork : IDisposable
    {
        bool IsComplete { get; }
        void Flush();
        void Complete();
    }
}

namespace LanriRen.QUALARO.Data
{
    public interface IUnitOfWorkFactory
    {
        IUnitOfWork Create();
        IUnitOfWork Create(IsolationLevel isolationLevel);
    }
}
