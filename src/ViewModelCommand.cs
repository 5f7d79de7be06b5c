using System;
using System.Windows.Input;

namespace WeldeVio
{
    public class ViewModelCommand : ICommand
    {
        private readonly Action<object> _executeAction;
        private readonly Predicate<object> _canExecuteAction;

        public ViewModelCommand(Action<object> executeAction)
        {
            _executeAction = executeAction;
            _canExecuteAction = null;
        }

        public ViewModelCommand(Action<object> executeAction, Predicate<object> canExecuteAction)
        {
            _executeAction = executeAction;
            _canExecuteAction = canExecuteAction;
        }
        /// <summary>
        /// Returns false if expression returns false, otherwise will always return true
        /// </summary>
        /// <param name="parameter">value passed to the predicate</param>
        /// <returns>bool value</returns>
        public bool CanExecute(object parameter)
        {
            // A null predicate makes the command always executable.
            return _canExecuteAction == null || _canExecuteAction(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF raises RequerySuggested on input and focus changes; call
            // CommandManager.InvalidateRequerySuggested to force a re-check.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
        /// <summary>
        /// Simple function to invoke the execute action with the parameter
        /// </summary>
        public void Execute(object parameter)
        {
            // CanExecute is not checked here; callers other than WPF bindings must check it first.
            _executeAction(parameter);
        }
    }
}
