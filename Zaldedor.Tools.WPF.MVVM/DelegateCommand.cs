/*
 * Wraps an action and an optional predicate as a WPF command whose availability is reevaluated
 * only when WPF requeries.
 */
using System;
using System.Windows.Input;

namespace Zaldedor.Tools.WPF.MVVM
{
    /// <summary>
    /// ICommand that forwards to delegates. CanExecuteChanged follows CommandManager.RequerySuggested,
    /// so bound controls query CanExecute again whenever WPF suggests a requery.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <summary>
        /// Leaves the predicate null, so CanExecute answers true for any parameter.
        /// </summary>
        public DelegateCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The command never raises this itself, so a change in _canExecute's answer shows only
        /// after WPF requeries, such as after input or CommandManager.InvalidateRequerySuggested.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null ? true : _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
