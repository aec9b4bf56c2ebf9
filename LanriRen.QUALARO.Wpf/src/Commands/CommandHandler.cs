/*
 * Routes WPF commands to delegates registered per view model. Each Register call stores an
 * ICommandAction for the command and creates one CommandBinding, whose CanExecute and Executed
 * events look that action up. The binding is added to every element in ManagedUIElements, and
 * elements added later receive all existing bindings through the collection-change handler. A
 * handler built with a view model is kept in a static map, so views can attach elements through
 * RegisterUIElement by view model. Dispose removes the handler from that map and clears all
 * bindings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace LanriRen.QUALARO.Wpf.Commands
{
    public class CommandHandler : ICommandHandler, IDisposable
    {
        /// <summary>
        /// Holds one handler per view model. A second handler for the same view model makes the Add
        /// in the constructor throw ArgumentException.
        /// </summary>
        private static Dictionary<object, CommandHandler> instances = new Dictionary<object, CommandHandler>();

        public ObservableCollection<UIElement> ManagedUIElements { get; private set; }
        private IDictionary<ICommand, CommandBinding> commandBindings;
        private IDictionary<ICommand, ICommandAction> hostedActions;

        public CommandHandler(object viewModel) : this()
        {
            instances.Add(viewModel, this);
        }
        
        public CommandHandler()
        {
            commandBindings = new Dictionary<ICommand, CommandBinding>();
            hostedActions = new Dictionary<ICommand, ICommandAction>();
            ManagedUIElements = new ObservableCollection<UIElement>();
            ManagedUIElements.CollectionChanged += OnUIElementCollectionChanged;
        }

        ~CommandHandler()
        {
            Dispose(false);
        }

        private void Register(ICommand command, ICommandAction action)
        {
            // Dictionary.Add throws on a command that is already registered, so each command maps
            // to one action until Reset.
            hostedActions.Add(command, action);
            AddCommandBinding(command);
        }

        #region Register
        public void Register(ICommand command, Action executed)
        {
            // The always-true predicate keeps the command enabled.
            Register(command, () => { return true; }, executed);
        }

        public void Register<T>(ICommand command, Action<T> executed)
        {
            // The always-true predicate still goes through ParameterizedAction.CanExecute, so the
            // command is enabled only when its parameter is a T.
            Register(command, (T x) => { return true; }, executed);
        }

        public void Register(ICommand command, Action executed, Func<bool> canExecute)
        {
            Register(command, new ParameterlessAction(canExecute, executed) as ICommandAction);
        }

        public void Register<T>(ICommand command, Action<T> executed, Predicate<T> canExecute)
        {
            Register(command, new ParameterizedAction<T>(canExecute, executed) as ICommandAction);
        }

        /// <summary>
        /// Same as the executed-first overload; only the argument order differs.
        /// </summary>
        public void Register(ICommand command, Func<bool> canExecute, Action executed)
        {
            Register(command, new ParameterlessAction(canExecute, executed) as ICommandAction);
        }

        public void Register<T>(ICommand command, Predicate<T> canExecute, Action<T> executed)
        {
            Register(command, new ParameterizedAction<T>(canExecute, executed) as ICommandAction);
        }
        #endregion

        private void AddCommandBinding(ICommand command)
        {
            var binding = new CommandBinding(command);
            binding.CanExecute += CommandCanExecuteEventHandler;
            binding.Executed += CommandExecutedEventHandler;
            commandBindings.Add(command, binding);

            // Elements already managed get the binding here. Elements added later get it in
            // OnUIElementCollectionChanged.
            foreach (UIElement element in ManagedUIElements)
            {
                element.CommandBindings.Add(binding);
            }
        }

        private void RemoveCommandBinding(ICommand command)
        {
            // The indexer throws KeyNotFoundException for a command that is not registered.
            var binding = commandBindings[command];
            binding.CanExecute -= CommandCanExecuteEventHandler;
            binding.Executed -= CommandExecutedEventHandler;
            commandBindings.Remove(command);

            foreach (UIElement element in ManagedUIElements)
            {
                element.CommandBindings.Remove(binding);
            }
        }

        /// <summary>
        /// Clears all registered commands.
        /// </summary>
        public void Reset()
        {
            // Bindings are taken off the elements while those elements are still in
            // ManagedUIElements. ObservableCollection.Clear raises a Reset notification with no
            // OldItems, so OnUIElementCollectionChanged would not remove the bindings afterward.
            foreach (KeyValuePair<ICommand, ICommandAction> command in hostedActions)
            {
                RemoveCommandBinding(command.Key);
            }

            hostedActions.Clear();
            ManagedUIElements.Clear();
        }

        private void OnUIElementCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Add, Remove and Replace notifications fill NewItems or OldItems. A Replace passes
            // through both branches, swapping the bindings from the old element to the new one.
            if (e.NewItems != null)
            {
                foreach (UIElement element in e.NewItems)
                {
                    // Add all registered commands onto the new element
                    foreach (CommandBinding binding in commandBindings.Values)
                    {
                        element.CommandBindings.Add(binding);
                    }
                }
            }

            if (e.OldItems != null)
            {
                foreach (UIElement element in e.OldItems)
                {
                    // Remove all registered commands from the removed element
                    foreach (CommandBinding binding in commandBindings.Values)
                    {
                        element.CommandBindings.Remove(binding);
                    }
                }
            }
        }

        private void CommandCanExecuteEventHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            // Bindings exist only for commands in hostedActions, so every event raised by this
            // handler's bindings finds its action.
            var cmdHandler = hostedActions[e.Command];
            e.CanExecute = cmdHandler.CanExecute(e.Parameter);
            // Marking the event handled stops it from reaching command bindings further up the
            // element tree.
            e.Handled = true;
        }

        private void CommandExecutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var cmdHandler = hostedActions[e.Command];
            cmdHandler.Execute(e.Parameter);
            e.Handled = true;
        }

        private void Dispose(bool disposing)
        {
            // The finalizer passes false and nothing is done, so managed objects are left
            // untouched.
            if (disposing)
            {
                // Handlers created without a view model are not in the map. For them,
                // FirstOrDefault yields a null key and nothing is removed.
                object dictionaryKey = instances.FirstOrDefault(x => x.Value == this).Key;
                if (dictionaryKey != null)
                    instances.Remove(dictionaryKey);

                // Unsubscribing before Reset means the Clear inside Reset reaches no handler of
                // this instance.
                ManagedUIElements.CollectionChanged -= OnUIElementCollectionChanged;
                Reset();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static void RegisterUIElement(UIElement element, object viewModel)
        {
            // Elements for a view model with no registered handler are ignored, and the same holds
            // for unregistering.
            if (instances.ContainsKey(viewModel))
            {
                instances[viewModel].ManagedUIElements.Add(element);
            }
        }

        public static void UnregisterUIELement(UIElement element, object viewModel)
        {
            if (instances.ContainsKey(viewModel))
            {
                instances[viewModel].ManagedUIElements.Remove(element);
            }
        }
    }
}
