using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using LanriRen.QUALARO.Wpf.Commands;
using LanriRen.QUALARO.Wpf.Windows;

namespace LanriRen.QUALARO.Wpf
{
    /// <summary>
    /// ViewModel base class used for the MVVM pattern.<br />
    /// Its purpose is to consume the automatically created model object to a class with more
    /// properties and handlers which can then be directly bound in the user interface.<br />
    /// The ViewModel derives it's commands from <see cref="CommandHandler"/>,
    /// which in turn collects all available commands from its data context object.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "WPF is always suffixed with 'Model' by convention.")]
    public abstract class ViewModel<T> : WpfModel, IViewModel, IDisposable where T : class
    {
        protected ICommandHandler CommandHandler { get; private set; }
        protected IWindowManager WindowManager { get; private set; }

        /// <summary>
        /// The model object this user interface is bound to. Individual properties are being omitted.
        /// </summary>
        public T Model { get; protected set; }

        public event EventHandler CloseRequested;

        public ICommand CloseCommand { get { return new ParameterlessAction(OnCloseRequested); } }


        /// <summary>
        /// Uses the shared WindowManager instance.
        /// </summary>
        public ViewModel(T model) : this(model, Windows.WindowManager.Instance)
        {

        }

        public ViewModel(T model, IWindowManager windowManager)
        {
            CommandHandler = new CommandHandler(this);
            WindowManager = windowManager;

            SetModel(model);
        }

        /// <summary>
        /// Passes false, so disposing the command handler and unsubscribing from the model happen
        /// only through Dispose().
        /// </summary>
        ~ViewModel()
        {
            Dispose(false);
        }

        protected virtual void ResetModel(T model)
        {
            // Clearing first removes the old model's handler before the new one is added, so
            // passing the same instance again still leaves one subscription.
            ClearModel();
            SetModel(model);

            // The Model setter raises nothing, so bindings learn of the new model only here.
            OnPropertyChanged(() => Model);
        }

        private void SetModel(T model)
        {
            // Models without change notification, and null, are stored but not observed.
            if (model is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)model).PropertyChanged += OnModelPropertyChanged;
            }

            Model = model;
        }

        private void ClearModel()
        {
            if (Model is INotifyPropertyChanged)
            {
                ((INotifyPropertyChanged)Model).PropertyChanged -= OnModelPropertyChanged;
            }

            Model = default;
        }

        protected virtual void OnModelPropertyChanged(PropertyName property) { }
        

        protected void OnCloseRequested()
        {
            if (CloseRequested != null)
            {
                CloseRequested(this, new EventArgs());
            }
        }

        /// <summary>
        /// Turns raw model notifications into the typed hook. A null or empty name is passed
        /// through unchanged.
        /// </summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = new PropertyName(e.PropertyName);

            OnModelPropertyChanged(property);
        }

        protected static T0 GetResource<T0>(object resourceKey)
        {
            // FindResource throws when the key is missing, and the cast throws on a type mismatch.
            return (T0)System.Windows.Application.Current.FindResource(resourceKey);
        }

        /// <summary>
        /// Looks up the resource named like the calling property.
        /// </summary>
        protected static T0 GetResource<T0>([CallerMemberName] string resourceKey = null)
        {
            return GetResource<T0>((object)resourceKey);
        }

        /// <summary>
        /// This method is called from a <see cref="Finalize"/> override. Which
        /// ensures that there are no memory leaks.
        /// </summary>
        /// <param name="isDisposing"></param>
        protected virtual void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                if (CommandHandler is IDisposable)
                {
                    ((IDisposable)CommandHandler).Dispose();
                }

                // Removes the subscription, so the model no longer refers to this view model.
                ClearModel();
            }
        }

        public void Dispose()
        {
            Dispose(true);

            // Dispose(true) has already cleaned up, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// View model without a model object.
    /// </summary>
    public abstract class ViewModel : ViewModel<object>
    {
        public ViewModel() : this(Windows.WindowManager.Instance) { }

        public ViewModel(IWindowManager windowManager) : base(null, windowManager) { }
    }
}
