// Stand-in for the host framework's view-model base and commands.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Alnonex.Framework.Api;

namespace ZALRIREN.Framework.FCClientInfrastructure.Wpf
{
    public abstract class FCViewModelBase : INotifyPropertyChanged
    {
        protected FCViewModelBase(ILoggerContext loggerContext)
        {
            LoggerContext = loggerContext;
        }

        public ILoggerContext LoggerContext { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Runs OnLoaded; views call it when they are loaded.</summary>
        public void RaiseLoaded() => OnLoaded();

        /// <summary>Runs OnUnLoaded; views call it when they are unloaded.</summary>
        public void RaiseUnLoaded() => OnUnLoaded();

        protected virtual void OnLoaded()
        {
        }

        protected virtual void OnUnLoaded()
        {
        }

        protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace ZALRIREN.Framework.BaseControls
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        /// <param name="keepTargetAlive">This stand-in always holds the action strongly.</param>
        public RelayCommand(Action<T> execute, bool keepTargetAlive = false)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute((T)parameter);
    }

    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute) : base(_ => execute())
        {
        }
    }
}
