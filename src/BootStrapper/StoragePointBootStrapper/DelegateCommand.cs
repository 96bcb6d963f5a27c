namespace StoragePointBootStrapper
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// DelegateCommand class.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// Action variable.
        /// </summary>
        private Action<object> _execute;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="execute">System.Action object.</param>
        public DelegateCommand(Action<object> execute)
        {
            this._execute = execute;
        }

        #region Implementation of ICommand
        /// <summary>
        /// Checks whether command can be execute or not.
        /// </summary>
        /// <param name="parameter">Contains command parameter.</param>
        /// <returns>Returns true if command is executable else false.</returns>
        public bool CanExecute(object parameter)
        {
            // Always true, so bound controls are never disabled by this command, and
            // CanExecuteChanged is never raised.
            return true;
        }

        /// <summary>
        /// Event handler of CanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Callback function on commad called.
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        public void Execute(object parameter)
        {
            // Runs the action given to the constructor. A null action fails here rather than at
            // construction.
            this._execute(parameter);
        }

        #endregion
    }
}
