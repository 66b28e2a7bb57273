// Stand-in for the host program's plug-in support library (PluginSupport), which can't be had
// here: the commands and view-model bases that the plug-in's callers use, and nothing more.
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace PluginSupport.Commands
{
    /// <summary>A command that runs an action.</summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            _execute = execute;
        }

        // Always executable, so it never changes.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }

    /// <summary>A command that runs an action with its parameter.</summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        // Always executable, so it never changes.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }
    }
}

namespace PluginSupport.ViewModels
{
    /// <summary>Base of view models that tell bindings of their changes.</summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>Base of the host's window view models.</summary>
    public class LockUnlockViewModel : NotifyPropertyChangedBase
    {
    }
}
