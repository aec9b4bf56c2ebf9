// Stand-in for Ninject: modules whose Load adds bindings straight to the kernel, so Load can
// already resolve what it bound before.
using System;
using Ninject.Syntax;

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        IKernel Kernel { get; }

        void OnLoad(IKernel kernel);
    }

    public abstract class NinjectModule : INinjectModule
    {
        public IKernel Kernel { get; private set; }

        public void OnLoad(IKernel kernel)
        {
            Kernel = kernel;
            Load();
        }

        public abstract void Load();

        protected IBindingToSyntax<T> Bind<T>()
        {
            return Kernel.Bind<T>();
        }

        protected IBindingToSyntax<object> Bind(Type service)
        {
            return Kernel.Bind(service);
        }

        protected IBindingToSyntax<T> Rebind<T>()
        {
            return Kernel.Rebind<T>();
        }
    }
}
