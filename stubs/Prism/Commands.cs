// 替身：Prism 的 Prism.Commands（DelegateCommand、DelegateCommand<T>）。
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public abstract class DelegateCommandBase : ICommand
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        /// <summary>
        /// A null executeMethod is accepted here, unlike Prism, which throws ArgumentNullException.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            execute = executeMethod;
            canExecute = canExecuteMethod;
        }

        public void Execute() => execute();

        public bool CanExecute() => canExecute?.Invoke() ?? true;

        protected override bool CanExecute(object parameter) => CanExecute();

        protected override void Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            execute = executeMethod;
            canExecute = canExecuteMethod;
        }

        public void Execute(T parameter) => execute(parameter);

        public bool CanExecute(T parameter) => canExecute?.Invoke(parameter) ?? true;

        protected override bool CanExecute(object parameter) => CanExecute((T)parameter);

        protected override void Execute(object parameter) => Execute((T)parameter);
    }
}
