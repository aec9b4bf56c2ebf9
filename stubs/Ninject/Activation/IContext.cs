// Stand-in for Ninject: the context handed to ToMethod bindings.
namespace Ninject.Activation
{
    public interface IContext
    {
        IKernel Kernel { get; }
    }
}
