/*
 * Turns a view model into a modal dialog. Run hands the dialog to the window manager and returns
 * Result once the window has closed. Confirm sets Result to OK and cancel leaves it unchanged;
 * both raise CloseRequested, which this class answers by asking the window manager to close every
 * window that shows this dialog. The window manager's WindowClosed event then clears the visible
 * flag and calls the OnDialogClosed hook. The constructor subscribes to both events and Dispose
 * unsubscribes them, so a dialog run through RunOnce is finished after one use.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using LanriRen.QUALARO.Shared;
using LanriRen.QUALARO.Wpf.Commands;
using LanriRen.QUALARO.Wpf.Windows;

namespace LanriRen.QUALARO.Wpf
{
    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "WPF is always suffixed with 'Model' by convention.")]
    public abstract class DialogModel<T> : ViewModel<T>
        where T : class
    {
        private bool _isVisible;
        private string _title;

        public DialogResult Result { get; private set; }
        public string Title
        {
            get { return _title; }
            protected set
            {
                _title = value;
                OnPropertyChanged(() => Title);
            }
        }

        public ICommand ConfirmCommand
        {
            // A new command object is built on every read, pairing the validation check with the
            // confirm step.
            get { return new ParameterlessAction(OnInputValidated, OnDialogConfirmed); }
        }

        public ICommand CancelCommand
        {
            get { return new ParameterlessAction(OnDialogCanceled); }
        }

        public DialogModel(T model) : base(model)
        {
            WindowManager.WindowClosed += OnWindowClosed;

            CloseRequested += OnCloseRequested;
        }

        public virtual DialogResult Run(string style = null)
        {
            if (_isVisible)
            {
                throw new InvalidOperationException("A dialog cannot be opened more than once!");
            }

            // With the default WindowManager this call blocks until the window closes, so Result
            // is read only after confirm or cancel has run. The false argument makes the dialog
            // non-resizable.
            WindowManager.ShowDialog(this, false, style);

            return Result;
        }

        public DialogResult RunOnce(string style = null)
        {
            try
            {
                return Run(style);
            }
            finally
            {
                // Disposing in finally removes the event subscriptions even when Run throws, for
                // example when the dialog is opened a second time.
                Dispose();
            }
        }

        protected virtual bool OnInputValidated()
        {
            return true;
        }

        protected virtual void OnDialogConfirmed()
        {
            // Result is set before the close request so that Run, which is still waiting on the
            // window, returns OK.
            Result = DialogResult.OK;

            OnCloseRequested();
        }

        protected virtual void OnDialogCanceled()
        {
            OnCloseRequested();
        }

        protected virtual void OnDialogClosed()
        {

        }

        private void OnWindowClosed(object sender, WindowEventArgs e)
        {
            // WindowClosed is raised for every managed window, so only the event carrying this
            // dialog as its view model is handled.
            if (e.ViewModel == this)
            {
                _isVisible = false;

                OnDialogClosed();
            }
        }

        private void OnCloseRequested(object sender, EventArgs e)
        {
            WindowManager.Close(this);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                // The shared window manager outlives dialogs, so its event would otherwise keep a
                // reference to this dialog.
                WindowManager.WindowClosed -= OnWindowClosed;

                CloseRequested -= OnCloseRequested;
            }

            base.Dispose(isDisposing);
        }
    }

    [SuppressMessage("Microsoft.Naming", "CA1710", Justification = "WPF is always suffixed with 'Model' by convention.")]
    public class DialogModel : DialogModel<object>
    {
        /// <summary>
        /// A dialog without a model object.
        /// </summary>
        public DialogModel() : base(null)
        {

        }
    }
}
