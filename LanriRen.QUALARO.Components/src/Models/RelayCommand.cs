using System;
using System.Windows.Input;

namespace LanriRen.QUALARO.Components.Models {
    /// <summary>
    /// A command whose sole purpose is to 
    /// relay its functionality to other
    /// objects by invoking delegates. The
    /// default return value for the CanExecute
    /// method is 'true'.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RelayCommand<T> : ICommand {
        #region Properties

        /// <summary>
        /// Execute always calls _execute, so it is required; _canExecute may be null, which means
        /// the command can always run.
        /// </summary>
        private readonly Action<T> _execute = null;
        private readonly Predicate<T> _canExecute = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a delegate command with no returning actions.
        /// </summary>
        /// <param name="execute"></param>
        public RelayCommand(Action<T> execute)
            : this(execute, null) {
        }

        /// <summary>
        /// Constructs a delegate command that can return
        /// some value of type T, such as a boolean.
        /// </summary>
        /// <param name="execute"></param>
        /// <param name="canExecute"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public RelayCommand(Action<T> execute, Predicate<T> canExecute) {
            if (execute == null) {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets whether the command can execute or not.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter) {
            // The parameter is cast to T, so a parameter of another type throws, and so does a
            // null parameter when T is a value type.
            return _canExecute == null ? true : _canExecute((T)parameter);
        }

        /// <summary>
        /// Raised whenever the command manager suggests that
        /// the ability to execute may have changed.
        /// </summary>
        public event EventHandler CanExecuteChanged {
            // No handlers are kept here. WPF raises RequerySuggested on input and focus changes,
            // so CanExecute is checked again without this class raising anything.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter) {
            _execute((T)parameter);
        }

        #endregion
    }
}
