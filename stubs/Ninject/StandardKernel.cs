// Stand-in for Ninject: the kernel, its settings and the [Inject] attribute, written from the
// calls this program makes (modules, bindings, Get/GetService, constructor and property injection).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Activation;
using Ninject.Modules;
using Ninject.Syntax;

namespace Ninject
{
    /// <summary>
    /// Marks a constructor or a property (public or, with InjectNonPublic, non-public) to be
    /// filled by the kernel.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectAttribute : Attribute
    {
    }

    public class NinjectSettings
    {
        /// <summary>
        /// Non-public [Inject] properties and setters are injected too.
        /// </summary>
        public bool InjectNonPublic { get; set; }
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message)
            : base(message)
        {
        }
    }

    public interface IKernel : IServiceProvider, IDisposable
    {
        NinjectSettings Settings { get; }

        IBindingToSyntax<T> Bind<T>();

        IBindingToSyntax<object> Bind(Type service);

        IBindingToSyntax<T> Rebind<T>();

        T Get<T>();

        object Get(Type service);

        /// <summary>
        /// Fills the [Inject] properties of an instance made elsewhere.
        /// </summary>
        void Inject(object instance);
    }

    /// <summary>
    /// One binding of a service: how instances are made, their scope and metadata.
    /// </summary>
    internal class Binding
    {
        public Type Service;
        public Type Implementation;
        public Func<IContext, object> Method;
        public bool IsSingleton;
        public bool HasInstance;
        public object Instance;
        public IDictionary<string, object> Metadata = new Dictionary<string, object>();
    }

    public class StandardKernel : IKernel
    {
        private readonly object _sync = new object();
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly HashSet<Binding> _activating = new HashSet<Binding>();

        public StandardKernel(params INinjectModule[] modules)
            : this(new NinjectSettings(), modules)
        {
        }

        public StandardKernel(NinjectSettings settings, params INinjectModule[] modules)
        {
            Settings = settings ?? new NinjectSettings();
            Bind<IKernel>().ToConstant(this);
            foreach (var module in modules)
            {
                module.OnLoad(this);
            }
        }

        public NinjectSettings Settings { get; private set; }

        public IBindingToSyntax<T> Bind<T>()
        {
            return new BindingBuilder<T>(AddBinding(typeof(T)));
        }

        public IBindingToSyntax<object> Bind(Type service)
        {
            return new BindingBuilder<object>(AddBinding(service));
        }

        public IBindingToSyntax<T> Rebind<T>()
        {
            Unbind(typeof(T));
            return Bind<T>();
        }

        public T Get<T>()
        {
            return (T)Get(typeof(T));
        }

        public object Get(Type service)
        {
            return Resolve(service, null);
        }

        public object GetService(Type serviceType)
        {
            return Get(serviceType);
        }

        public void Inject(object instance)
        {
            lock (_sync)
            {
                InjectProperties(instance);
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                // This stub disposes only singletons built from a type; Ninject's kernel also
                // disposes the singletons it cached from ToMethod or ToConstant bindings.
                foreach (var binding in _bindings.Where(b => b.IsSingleton && b.HasInstance && b.Method == null))
                {
                    (binding.Instance as IDisposable)?.Dispose();
                }

                _bindings.Clear();
            }
        }

        private Binding AddBinding(Type service)
        {
            var binding = new Binding { Service = service };
            lock (_sync)
            {
                _bindings.Add(binding);
            }

            return binding;
        }

        private void Unbind(Type service)
        {
            lock (_sync)
            {
                _bindings.RemoveAll(b => b.Service == service);
            }
        }

        /// <summary>
        /// Resolves a service; named constructor arguments (from a factory call) go to the
        /// constructor parameters of the same name.
        /// </summary>
        internal object Resolve(Type service, IDictionary<string, object> constructorArguments)
        {
            lock (_sync)
            {
                var binding = FindBinding(service);
                if (binding == null)
                {
                    throw new ActivationException("Error activating " + service.FullName + ": no matching bindings are available, and the type is not self-bindable.");
                }

                if (binding.IsSingleton && binding.HasInstance)
                {
                    return binding.Instance;
                }

                // Like Ninject, a binding that is needed again while it is being activated is a
                // cyclical dependency.
                if (!_activating.Add(binding))
                {
                    throw new ActivationException("Error activating " + service.FullName + ": a cyclical dependency was detected.");
                }

                object instance;
                try
                {
                    instance = binding.Method != null
                        ? binding.Method(new Context(this))
                        : Create(binding.Implementation ?? service, constructorArguments);
                }
                finally
                {
                    _activating.Remove(binding);
                }

                if (binding.IsSingleton)
                {
                    binding.Instance = instance;
                    binding.HasInstance = true;
                }

                return instance;
            }
        }

        private Binding FindBinding(Type service)
        {
            var matches = _bindings.Where(b => b.Service == service).ToList();
            if (matches.Count > 1)
            {
                throw new ActivationException("Error activating " + service.FullName + ": more than one matching bindings are available.");
            }

            if (matches.Count == 1)
            {
                return matches[0];
            }

            if (!IsSelfBindable(service))
            {
                return null;
            }

            // Implicit self binding, transient like Ninject's.
            return AddBinding(service);
        }

        private static bool IsSelfBindable(Type type)
        {
            return !type.IsInterface && !type.IsAbstract && !type.IsValueType && type != typeof(string) && !type.ContainsGenericParameters;
        }

        private bool CanResolve(ParameterInfo parameter, IDictionary<string, object> constructorArguments)
        {
            return (constructorArguments != null && constructorArguments.ContainsKey(parameter.Name))
                || _bindings.Any(b => b.Service == parameter.ParameterType)
                || IsSelfBindable(parameter.ParameterType)
                || parameter.HasDefaultValue;
        }

        private object Create(Type implementation, IDictionary<string, object> constructorArguments)
        {
            var constructors = implementation.GetConstructors();
            var constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), true))
                ?? constructors.Where(c => c.GetParameters().All(p => CanResolve(p, constructorArguments)))
                    .OrderByDescending(c => c.GetParameters().Length)
                    .FirstOrDefault();
            if (constructor == null)
            {
                throw new ActivationException("Error activating " + implementation.FullName + ": no constructor whose parameters can all be resolved.");
            }

            var arguments = constructor.GetParameters().Select(p => ResolveParameter(p, constructorArguments)).ToArray();
            var instance = constructor.Invoke(arguments);
            InjectProperties(instance);
            return instance;
        }

        private object ResolveParameter(ParameterInfo parameter, IDictionary<string, object> constructorArguments)
        {
            if (constructorArguments != null && constructorArguments.TryGetValue(parameter.Name, out var value))
            {
                return value;
            }

            if (parameter.HasDefaultValue && !_bindings.Any(b => b.Service == parameter.ParameterType) && !IsSelfBindable(parameter.ParameterType))
            {
                return parameter.DefaultValue;
            }

            return Resolve(parameter.ParameterType, null);
        }

        private void InjectProperties(object instance)
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
            if (Settings.InjectNonPublic)
            {
                flags |= BindingFlags.NonPublic;
            }

            // Walks the type chain so private [Inject] properties of base classes are filled too.
            for (var type = instance.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var property in type.GetProperties(flags).Where(p => p.IsDefined(typeof(InjectAttribute), true)))
                {
                    var setter = property.GetSetMethod(Settings.InjectNonPublic);
                    if (setter != null)
                    {
                        setter.Invoke(instance, new[] { Resolve(property.PropertyType, null) });
                    }
                }
            }
        }

        /// <summary>
        /// The context handed to ToMethod callbacks carries only the kernel, unlike Ninject's
        /// context, which also carries the request, the binding and the parameters.
        /// </summary>
        private class Context : IContext
        {
            public Context(IKernel kernel)
            {
                Kernel = kernel;
            }

            public IKernel Kernel { get; private set; }
        }
    }
}
