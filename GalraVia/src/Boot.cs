using System;
using System.Globalization;
using GalraVia.Business.Wpf.Interfaces;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Shared.Translation;
using Ninject;

namespace GalraVia.Wpf
{
    /// <summary>
    /// The part of the program's start that needs no WPF: translation engine, container, database,
    /// translations and saved language, and the view-model factory behind Application.Create.
    /// </summary>
    public class Boot : IDisposable
    {
        private readonly DatabaseStringProvider _databaseTranslations = new DatabaseStringProvider();

        /// <summary>
        /// Translation engine and container; Start then boots the layers.
        /// </summary>
        public Boot()
        {
            // The module binds ITranslationEngine to Translation.Engine, and view models translate
            // in their constructors, so the engine is set before the module loads.
            Translation.Engine = new TranslationEngine(new GalraVia.Shared.Resources.ResourceProvider(), _databaseTranslations);

            // Many [Inject] properties of the view models are private.
            Kernel = new StandardKernel(new NinjectSettings { InjectNonPublic = true }, new GalraVia.Business.Wpf.BusinessModule());
        }

        public IKernel Kernel { get; private set; }

        public void Start()
        {
            Kernel.Get<IBootstrapper>().Boot();

            // The database texts can be read only once the database is booted.
            _databaseTranslations.Load(Kernel.Get<ITranslationFacade>().GetTranslations());

            string culture = Kernel.Get<IMainWindowFacade>().LoadCultureInfo();
            if (!string.IsNullOrEmpty(culture))
            {
                Translation.Engine.SetCulture(new CultureInfo(culture));
            }
        }

        /// <summary>
        /// Creates the type with the constructor that takes the given values by position, then fills
        /// its [Inject] properties from the container.
        /// </summary>
        public object Create(Type type, object[] parameters)
        {
            object instance = Activator.CreateInstance(type, parameters);
            Kernel.Inject(instance);
            return instance;
        }

        public void Dispose()
        {
            Kernel.Get<IBootstrapper>().Shutdown();
            Kernel.Dispose();
        }
    }
}
