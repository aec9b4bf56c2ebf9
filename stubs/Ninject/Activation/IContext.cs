// Stand-in for Ninject: the context handed to ToMethod bindings.
using System;

namespace Ninject.Activation
{
    public interface IContext
    {
        IKernel Kernel { get; }

        /// <summary>
        /// The service being resolved.
        /// </summary>
        Type Service { get; }
    }
}
