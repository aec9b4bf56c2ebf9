/*
 * Command and command action that runs a delegate taking no argument, so both CanExecute and
 * Execute ignore the command parameter. The one-argument constructor supplies an always-true
 * predicate. CanExecuteChanged forwards to CommandManager.RequerySuggested, so WPF re-queries the
 * state when input or focus changes.
 */
using System;
using System.Windows.Input;


namespace LanriRen.QUALARO.Wpf.Commands
{
    public class ParameterlessAction : ICommand, ICommandAction
    {
        private Func<bool> canExecute;
        private Action executed;

        public ParameterlessAction(Action execute) : this(() => { return true; }, execute)
        {

        }

        
        public ParameterlessAction(Func<bool> canExecute, Action execute)
        {
            this.canExecute = canExecute;
            this.executed = execute;
        }

        public bool CanExecute(object parameter)
        {
            return canExecute();
        }

        public void Execute(object parameter)
        {
            executed();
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
