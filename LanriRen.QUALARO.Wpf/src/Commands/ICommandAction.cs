/*
 * Contract that a CommandHandler binding uses to query and run a command.
 */
namespace LanriRen.QUALARO.Wpf.Commands
{
    public interface ICommandAction
    {
        bool CanExecute(object parameter);
        void Execute(object parameter);
    }
}
