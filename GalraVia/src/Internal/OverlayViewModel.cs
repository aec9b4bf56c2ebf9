/*
 * Base for overlay view models that binds a model to the window manager instance and turns typed
 * navigation calls into ViewRequested and BackRequested events for subscribers. Subclasses call
 * Request to open another view with parameters, or RequestLast to go back to a given view type.
 * Initialize, InitializeComplete and Refresh are empty hooks for subclasses to override.
 */
using System;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Windows;

namespace GalraVia.Wpf.Internal
{
	public abstract class OverlayViewModel<T> : ViewModel<T>, IOverlayModelBase where T : class
	{
		/// <summary>
		/// This explicit interface event forwards to the base CloseRequested, so code that holds
		/// only IOverlayModelBase can subscribe to closing.
		/// </summary>
		event EventHandler IOverlayModelBase.CloseRequested
		{
			add
			{
				this.CloseRequested += value;
			}

			remove
			{
				this.CloseRequested -= value;
			}
		}
		public event ViewRequestedEventHandler ViewRequested;

		public event ViewRequestedEventHandler BackRequested;

		public OverlayViewModel(T model) : base(model, LanriRen.QUALARO.Wpf.Windows.WindowManager.Instance)
		{ }

		public virtual void Initialize() { }

		public virtual void InitializeComplete() { }

		public virtual void Refresh() { }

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
			// A back request carries an empty parameter array rather than null.
			ViewRequestedEventArgs eventArgs = new ViewRequestedEventArgs(type, new object[0]);

			if (this.BackRequested != null)
			{
				this.BackRequested(this, eventArgs);
			}
		}

		private void OnBackRequested()
		{
			this.OnBackRequested(null);
		}

		protected void Request<T0>(params object[] parameters) where T0 : IViewModel
		{
			OnViewRequested(typeof(T0), parameters);
		}

		internal void RequestLast<T0>() where T0 : IOverlayModelBase
		{
			OnBackRequested(typeof(T0));
		}

		internal void RequestLast(Type type)
		{
			OnBackRequested(type);
		}

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
        }
    }
}
