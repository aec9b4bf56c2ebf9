// Stand-in for Ninject.Extensions.Interception: the interceptor types TraceLoggingInterceptor
// implements (no proxy generation; nothing binds an interceptor).
using System.Reflection;
using Ninject.Extensions.Interception.Request;

namespace Ninject.Extensions.Interception
{
    public interface IInterceptor
    {
        void Intercept(IInvocation invocation);
    }

    public interface IInvocation
    {
        IProxyRequest Request { get; }

        /// <summary>
        /// Continues the call to the intercepted target.
        /// </summary>
        void Proceed();
    }
}

namespace Ninject.Extensions.Interception.Request
{
    public interface IProxyRequest
    {
        object Target { get; }

        MethodInfo Method { get; }

        object[] Arguments { get; }
    }
}
