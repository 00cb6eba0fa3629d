using System;
using System.Windows.Input;

namespace TetrFramework
{
    /// <summary>An ICommand that runs an Action&lt;object&gt; with the command parameter; always executable.</summary>
    public class ActionCommand : ICommand
    {
        private readonly Action<object> execute;

        public ActionCommand(Action<object> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter) => execute != null;

        public void Execute(object parameter) => execute?.Invoke(parameter);
    }

    /// <summary>Same as ActionCommand (name used by the reader classes).</summary>
    public class DelegateCommand : ActionCommand
    {
        public DelegateCommand(Action<object> execute) : base(execute) { }
    }

    /// <summary>Same as ActionCommand (name used by the RegistraUX view models).</summary>
    public class RelayCommand : ActionCommand
    {
        public RelayCommand(Action<object> execute) : base(execute) { }
    }
}
