/*
 * Base for full-screen view models. It wires the shared back, home and minimize commands, and
 * turns navigation calls into ViewRequested and BackRequested events that carry a target type and
 * parameters. Subclasses open a view with Request, and go back with GoBack, which passes no target
 * type, or with RequestLast for a given screen type; GoHome is RequestLast to the main screen.
 * Ninject fills the injected services as properties after construction, so they are still null
 * inside the constructor. On dispose, the view model removes itself from the state machine before
 * base disposal.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalraVia.Business;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.Wpf;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.ViewModels;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Wpf.Internal
{
    public abstract class ScreenViewModel<TModel> : ViewModel<TModel>, IScreenViewModel where TModel : class
    {
        #region Injected
        [Ninject.Inject] public IApplicationServiceContext _serviceContext { get; set; }
        [Ninject.Inject] public StateMachine StateMachine { get; set; }
        #endregion
        public event ViewRequestedEventHandler ViewRequested;

        public event ViewRequestedEventHandler BackRequested;

        /// <summary>
        /// For this class-constrained TModel, the model starts as null.
        /// </summary>
        protected ScreenViewModel() : base(default(TModel))
        {
            this.CommandHandler.Register(BackCommand, GoBack);
            // Home is disabled while this is the main screen view model itself.
            this.CommandHandler.Register(HomeCommand, GoHome, () => !(this is MainScreenViewModel));
            this.CommandHandler.Register(MinimizeCommand, Minimize);
        }

        /// <summary>
        /// These expression-bodied properties look up the command resource by name on every access.
        /// </summary>
        public static ICommand BackCommand => GetResource<ICommand>("BackCommand");
        public static ICommand HomeCommand => GetResource<ICommand>("HomeCommand");
        public static ICommand MinimizeCommand => GetResource<ICommand>("MinimizeCommand");

        #region Override
        public virtual void Initialize()
        {
        }

        public virtual void Refresh()
        {
        }

        public virtual void InitializeComplete()
        {
        }

        #endregion
        private void OnViewRequested(Type type, object[] parameters)
        {
            ViewRequestedEventArgs eventArgs = new ViewRequestedEventArgs(type, parameters);

            if (this.ViewRequested != null)
            {
                this.ViewRequested(this, eventArgs);
            }
        }

        private void OnBackRequested(Type type)
        {
            ViewRequestedEventArgs eventArgs = new ViewRequestedEventArgs(type, new object[0]);

            if (this.BackRequested != null)
            {
                this.BackRequested(this, eventArgs);
            }
        }

        /// <summary>
        /// Raises BackRequested with a null type and leaves the choice of target to the subscriber.
        /// </summary>
        private void OnBackRequested()
        {
            this.OnBackRequested(null);
        }

        protected void Request<T>(params object[] parameters) where T : IViewModel
        {
            OnViewRequested(typeof(T), parameters);
        }

        /// <summary>
        /// Typed form for message overlays, so actions can be written as lambdas; the values are
        /// passed on by position (the two flags become the overlay's no / cancel button visibility).
        /// </summary>
        protected void Request<T>(Action yesAction, Action noAction, Action cancelAction, string yesText, string noText, string cancelText, string title, string text, bool isGreenPrimaryButton, bool isRedPrimaryButton, object parameters) where T : IViewModel
        {
            // Subscribers receive a flat array in this fixed order, so they depend on the position
            // of each value rather than on its name.
            OnViewRequested(typeof(T), new object[] { yesAction, noAction, cancelAction, yesText, noText, cancelText, title, text, isGreenPrimaryButton, isRedPrimaryButton, parameters });
        }

        protected void Request(Type type, params object[] parameters)
        {
            // A type that does not implement IViewModel is ignored without an error. GetInterfaces
            // includes inherited interfaces, so a subclass of a view model passes.
            if (type.GetInterfaces().Any(x => x == typeof(IViewModel)))
            {
                OnViewRequested(type, parameters);
            }
        }

        internal void RequestLast<T>() where T : IScreenViewModel
        {
            OnBackRequested(typeof(T));
        }

        protected virtual void GoBack()
        {
            OnBackRequested();
        }

        protected virtual void GoHome()
        {
            RequestLast<MainScreenViewModel>();
        }

        protected override void Dispose(bool isDisposing)
        {
            // StateMachine stays null if injection never ran, so the guard lets disposal still
            // reach the base class.
            if (StateMachine != null)
            {
                StateMachine.RemoveViewModel(this);
            }
            base.Dispose(isDisposing);
        }

        protected virtual void Minimize()
        {
            // Minimizes the application's main window, whichever view raised the command.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }
    }
}
