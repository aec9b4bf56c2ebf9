// Stand-in for Ninject.Extensions.Factory: ToFactory() binds an interface to a proxy whose
// methods resolve their return type from the kernel, passing the call's arguments to the
// constructor parameters of the same names.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Syntax;

namespace Ninject.Extensions.Factory
{
    public static class FactoryExtensions
    {
        public static IBindingWhenInNamedWithOrOnSyntax<TInterface> ToFactory<TInterface>(this IBindingToSyntax<TInterface> syntax) where TInterface : class
        {
            return syntax.ToMethod(context =>
            {
                var proxy = DispatchProxy.Create<TInterface, FactoryProxy>();
                ((FactoryProxy)(object)proxy).Kernel = (StandardKernel)context.Kernel;
                return proxy;
            });
        }
    }

    public class FactoryProxy : DispatchProxy
    {
        internal StandardKernel Kernel { get; set; }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            var constructorArguments = new Dictionary<string, object>();
            var parameters = targetMethod.GetParameters();
            for (int i = 0; i < parameters.Length; i++)
            {
                constructorArguments[parameters[i].Name] = args[i];
            }

            return Kernel.Resolve(targetMethod.ReturnType, constructorArguments);
        }
    }
}
