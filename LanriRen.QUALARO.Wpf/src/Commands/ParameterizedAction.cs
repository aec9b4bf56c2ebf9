/*
 * Command and command action that runs a typed delegate. CanExecute is false unless the parameter
 * is a T and the predicate accepts it; with T as int, a null or string parameter gives false.
 * CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF re-queries the state on
 * its own triggers.
 */
using System;
using System.Windows.Input;


namespace LanriRen.QUALARO.Wpf.Commands
{
    public class ParameterizedAction<T> : ICommand, ICommandAction
    {
        private Predicate<T> canExecute;
        private Action<T> executed;

        public ParameterizedAction(Action<T> execute) : this((T x) => { return true; }, execute)
        {

        }

        public ParameterizedAction(Predicate<T> canExecute, Action<T> execute)
        {
            this.canExecute = canExecute;
            this.executed = execute;
        }

        public bool CanExecute(object parameter)
        {
            return parameter is T && canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            // The cast throws InvalidCastException when the parameter is not a T.
            executed((T)parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
