using System;
using System.Windows;
using LanriRen.QUALARO.Shared.Translation;

namespace LanriRen.QUALARO.Wpf.Translation
{
    /// <summary>
    /// Event manager on an <see cref="ITranslationEngine"/> to track weak events which
    /// are triggered when the current translation culture of the application changes.
    /// </summary>
    class CultureEventManager : WeakEventManager
    {
        /// <summary>
        /// WeakEventManager keeps one manager per type per thread. The first access on a thread
        /// registers it.
        /// </summary>
        private static CultureEventManager Instance
        {
            get
            {
                var managerType = typeof(CultureEventManager);

                var manager = (CultureEventManager)GetCurrentManager(managerType);

                if (manager == null)
                {
                    manager = new CultureEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }

        protected override void StartListening(object source)
        {
            // Ignores the source and listens to the engine current at this moment.
            Shared.Translation.Translation.Engine.CultureChanged += OnCultureChanged;
        }

        protected override void StopListening(object source)
        {
            Shared.Translation.Translation.Engine.CultureChanged -= OnCultureChanged;
        }

        private void OnCultureChanged(object sender, EventArgs args)
        {
            // DeliverEvent calls only handlers whose targets are still alive, so the engine does
            // not keep subscribers alive.
            DeliverEvent(sender, args);
        }

        /// <summary>
        /// Adds a weak event to the current culture event manager.
        /// </summary>
        public static void Add(EventHandler handler)
        {
            // The current engine is the source that the registration is keyed to.
            ITranslationEngine translationEngine = Shared.Translation.Translation.Engine;

            // A null handler is ignored.
            if (handler != null)
            {
                Instance.ProtectedAddHandler(translationEngine, handler);
            }
        }

        /// <summary>
        /// Removes a weak event to the current culture event manager.
        /// </summary>
        public static void Remove(EventHandler handler)
        {
            ITranslationEngine translationEngine = Shared.Translation.Translation.Engine;

            if (handler != null)
            {
                Instance.ProtectedRemoveHandler(translationEngine, handler);
            }
        }
    }
}
