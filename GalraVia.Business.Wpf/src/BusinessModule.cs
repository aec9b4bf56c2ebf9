using System;
using System.Collections.Generic;
using System.Reflection;
using AutoMapper.Configuration;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Shared.Settings;
using GalraVia.Shared.ValueConverterSets;

using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Business.Wpf
{
    public class BusinessModule : GalraVia.Business.BusinessModule
    {
        public override void Load()
        {
            base.Load();
            var thisAssembly = this.GetType().Assembly;
            var commonAssembly = typeof(GalraVia.Business.BusinessModule).Assembly;

            IList<Type> wpfTypeList = new List<Type>();
            wpfTypeList.Add(typeof(IOLinkCommunicationFacade));
            wpfTypeList.Add(typeof(SerialCommunicationFacade));

            // One shared instance, so every consumer of the serial service talks over the same
            // IO-Link connection.
            Bind<ISerialCommunicationService>().To<IOLinkCommunicationFacade>().InSingletonScope();
            Bind<IParameterValueConverterSet>().To<IOLinkParameterValueConverterSet>().InSingletonScope();
            Bind<StateMachine>().ToSelf().InSingletonScope();

            Bind<ITranslationEngine>().ToConstant(Translation.Engine);
            Bind<IBootstrapper>().To<BusinessBootstrapper>();

            // The two communication facades are passed in the type list alongside the facade base
            // type.
            Register(thisAssembly, null, typeof(AbstractBusinessFacade), wpfTypeList);
            // Rebind replaces the context binding made earlier, so the desktop context with login
            // tracking wins.
            Rebind<IApplicationServiceContext>().To<ServiceContextWPF>().InSingletonScope();

            // Mapper configuration from this assembly is built first and then extended with the
            // common assembly's maps.
            // AutoMapper 8 also takes the non-public helpers of .NET's Enumerable as source
            // extension methods and closes them over every generic interface of a mapped type
            // without checking their constraints (NamedValue<T> : IEquatable<NamedValue<T>> fails
            // on MaxInteger<T>); only the public extension methods are kept.
            var mapperConfiguration = new MapperConfigurationExpression();
            ((List<MethodInfo>)((IProfileConfiguration)mapperConfiguration).SourceExtensionMethods).RemoveAll(x => !x.IsPublic);
            RegisterAutoMapper(thisAssembly, mapperConfiguration);
            RegisterAutoMapper(commonAssembly, mapperConfiguration);
            RegisterAutoMapper(mapperConfiguration);

            RegisterValidators(thisAssembly);
        }
    }
}
