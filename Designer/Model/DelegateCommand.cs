/*
 * ICommand that forwards Execute to a typed action and CanExecute to an optional predicate over
 * the raw parameter. Bound controls re-query CanExecute only when RaiseCanExecuteChanged is
 * called.
 */
using System;
using System.Windows.Input;

namespace Designer.Model
{
    public class DelegateCommand<T> : ICommand
    {
        #region Members

        private readonly Action<T> _execute = null;
        private readonly Predicate<object> _canExecute = null;

        #endregion // Members

        #region Constructor

        /// <summary>
        /// Single-argument form: it chains with a null predicate, so the command is always enabled.
        /// </summary>
        public DelegateCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        #endregion // Constructor

        #region ICommand Members

        #region CanExecuteChanged

        public event EventHandler CanExecuteChanged;

        #endregion //CanExecuteChanged

        #region CanExecute

        public virtual bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled.
            return _canExecute == null ? true : _canExecute(parameter);
        }

        #endregion //CanExecute

        #region Execute

        public virtual void Execute(object parameter)
        {
            // The parameter is cast to T. A parameter of another type throws InvalidCastException,
            // and a null parameter throws when T is a value type.
            _execute((T)parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion //Execute
        #endregion // ICommand Members
    }
}
