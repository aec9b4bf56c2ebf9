/*
 * Ninject module that wires the business layer. Load binds the bootstrappers, crypto, mapper and a
 * generated repository factory, and binds each repository interface found by reflection to its
 * implementations. It then exposes one Settings singleton under four types, fills it with each
 * setting configuration found, and registers this assembly's validators. Settings are resolved
 * from the kernel inside Load, so their bindings must precede RegisterConfigurations.
 */
using AutoMapper;
using AutoMapper.Configuration;

using FluentValidation;

using Ninject;
using Ninject.Extensions.Factory;
using Ninject.Modules;

using GalraVia.Data;
using GalraVia.Data.EntityFrameworkCore;
using GalraVia.Shared.Settings;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Shared.Cryptography;

using NLog;

namespace GalraVia.Business
{
    public class BusinessModule : NinjectModule
    {
        private void BindBootstrapper()
        {
            // Singletons, so the bootstrapper's _isInitialized flag and the data bootstrapper it
            // holds are shared by every consumer.
            this.Bind<BusinessBootstrapper>().ToSelf().InSingletonScope();
            this.Bind<DataBootstrapper>().ToSelf().InSingletonScope();
        }

        /// <summary>
        /// Adds every concrete AutoMapper Profile of the assembly and resolves each through the
        /// kernel, so profiles can take injected constructor arguments. A null expression starts a
        /// new one, and returning it lets several assemblies feed one expression.
        /// </summary>
        protected MapperConfigurationExpression RegisterAutoMapper(Assembly assembly, MapperConfigurationExpression mapperConfiguration)
        {
            if (mapperConfiguration == null)
            {
                mapperConfiguration = new MapperConfigurationExpression();
            }

            foreach (var type in assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsInterface && typeof(Profile).IsAssignableFrom(t)))
            {
                mapperConfiguration.AddProfile(Kernel.GetService(type) as Profile);
            }

            return mapperConfiguration;
        }

        /// <summary>
        /// Applies the expression to AutoMapper's static Mapper and checks that every map is
        /// complete; a null expression leaves the Mapper untouched.
        /// </summary>
        protected void RegisterAutoMapper(MapperConfigurationExpression mapperConfigurationExpression)
        {
            if (mapperConfigurationExpression != null)
            {
                Mapper.Initialize(mapperConfigurationExpression);
                Mapper.AssertConfigurationIsValid();
            }
        }

        protected void RegisterConfigurations(ISettings settings)
        {
            Type baseInterfaceType = typeof(LanriRen.QUALARO.Shared.Settings.ISettingConfiguration);

            // Each matching type needs a public parameterless constructor; otherwise
            // GetConstructor returns null and the Invoke call throws.
            foreach (var type in typeof(GalraVia.Shared.Settings.ISettingConfiguration).Assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsInterface))
            {
                if (type.GetInterfaces().Any(i => i == baseInterfaceType))
                {
                    (settings as LanriRen.QUALARO.Shared.Settings.ISettings).AddSettings(type.GetConstructor(new Type[0]).Invoke(null) as LanriRen.QUALARO.Shared.Settings.ISettingConfiguration);
                }
            }
        }

        /// <summary>
        /// Binds each concrete subtype of baseImplementationType that is not in ignoreList to
        /// itself and to every interface it has except baseInterfaceType and IDisposable. If two
        /// types share an interface, resolving that interface meets two bindings.
        /// </summary>
        protected void Register(Assembly assembly, Type baseInterfaceType, Type baseImplementationType, IList<Type> ignoreList)
        {
            foreach (var type in assembly.GetTypes().Where(t => !t.IsAbstract && !t.IsInterface && baseImplementationType.IsAssignableFrom(t) && !ignoreList.Contains(t)))
            {
                this.Bind(type).ToSelf();
                foreach (var inter in type.GetInterfaces().Where(i => i != baseInterfaceType && i != typeof(System.IDisposable)))
                {
                    this.Bind(inter).To(type);
                }
            }
        }

        protected void RegisterValidators(Assembly assembly)
        {
            // Validators are transient. One whose direct base type is generic, such as
            // AbstractValidator<Customer>, is also bound to IValidator with its first type
            // argument stored as "ValidatedType" metadata, so it can be picked by the type it
            // checks.
            foreach (var type in assembly.GetTypes().Where(t => typeof(IValidator).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                this.Bind(type).ToSelf().InTransientScope();
                if (type.BaseType.IsGenericType)
                {
                    this.Bind<IValidator>().To(type).WithMetadata("ValidatedType", type.BaseType.GetGenericArguments()[0]);
                }
            }
        }

        private void RegisterRepository(Assembly repoAssembly, Type GenRepoInterface)
        {
            // Takes each interface in the generic repository's assembly that implements a closed
            // form of IBaseEntityRepository<>, and binds it to every type in the repository
            // assembly assignable to it.
            foreach (var interfaceType in GenRepoInterface.Assembly.DefinedTypes.Where(x => x.IsInterface && x.ImplementedInterfaces.Any(y => y.IsGenericType && y.GetGenericTypeDefinition() == GenRepoInterface)).ToList())
            {
                foreach (var implementingTypes in repoAssembly.DefinedTypes.Where(x => interfaceType.IsAssignableFrom(x)))
                {
                    this.Bind(interfaceType).To(implementingTypes);
                }
            }
        }

        /// <inheritdoc/>
        public override void Load()
        {
            NLog.LogManager.GetCurrentClassLogger();
            this.BindBootstrapper();

            this.Bind<ICryptoService>().To<MD5CryptoService>().InTransientScope();
            // ToMethod reads Mapper.Instance at resolve time, so the static Mapper must be
            // initialized before IMapper is first requested.
            this.Bind<IMapper>().ToMethod(x => Mapper.Instance);

            // Ninject's factory extension generates the IRepositoryFactory implementation, which
            // resolves the requested types from the kernel.
            this.Bind<IRepositoryFactory>().ToFactory();
            this.Bind<IUnitOfWorkFactory>().To<GalraVia.Data.EntityFrameworkCore.UnitOfWorkFactory>();


            RegisterRepository(typeof(GalraVia.Data.EntityFrameworkCore.UnitOfWorkFactory).Assembly, typeof(IBaseEntityRepository<>));
            this.Bind<BaseServiceContext>().ToSelf();
            this.Bind<Settings>().ToSelf().InSingletonScope();

            // The same Settings singleton is served under the concrete type and both ISettings
            // types.
            this.Bind<LanriRen.QUALARO.Shared.Settings.Settings>().ToMethod(x => (Settings)x.Kernel.GetService(typeof(Settings)));
            this.Bind<ISettings>().ToMethod(x => (Settings)x.Kernel.GetService(typeof(Settings)));
            this.Bind<LanriRen.QUALARO.Shared.Settings.ISettings>().ToMethod(x => (Settings)x.Kernel.GetService(typeof(Settings)));

            ISettings settings = this.Kernel.GetService(typeof(ISettings)) as ISettings;
            RegisterConfigurations(settings);

            var assembly = typeof(BusinessModule).Assembly;
            RegisterValidators(assembly);
        }
    }
}
