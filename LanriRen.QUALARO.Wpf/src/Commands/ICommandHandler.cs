/*
 * Registration surface for commands. Each overload pairs a command with an action, optionally
 * guarded by a predicate, in either argument order, and Reset removes every registration.
 */
using System;
using System.Windows.Input;

namespace LanriRen.QUALARO.Wpf.Commands
{
    public interface ICommandHandler
    {
        void Register(ICommand command, Action executed);
        void Register<T>(ICommand command, Action<T> executed);
        void Register(ICommand command, Action executed, Func<bool> canExecute);
        void Register<T>(ICommand command, Action<T> executed, Predicate<T> canExecute);
        void Register(ICommand command, Func<bool> canExecute, Action executed);
        void Register<T>(ICommand command, Predicate<T> canExecute, Action<T> executed);
        void Reset();
    }
}
