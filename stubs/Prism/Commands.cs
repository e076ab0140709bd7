// Stand-in for Prism 6.x commands: DelegateCommand, with ObservesCanExecute, and DelegateCommand<T>.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        readonly Action _execute;
        Func<bool> _canExecute = () => true;

        /// <summary>
        /// A null action is stored without complaint and fails only on Execute, whereas Prism's
        /// constructor throws ArgumentNullException for it.
        /// </summary>
        public DelegateCommand(Action execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute() => _canExecute();

        public void Execute() => _execute();

        /// <summary>
        /// The command can execute while the observed property is true, and says so when it changes.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecute = canExecuteExpression.Compile();
            var member = (MemberExpression)canExecuteExpression.Body;
            var owner = (INotifyPropertyChanged)Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            owner.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == member.Member.Name)
                {
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                }
            };
            return this;
        }

        bool ICommand.CanExecute(object parameter) => CanExecute();

        void ICommand.Execute(object parameter) => Execute();
    }

    public class DelegateCommand<T> : ICommand
    {
        readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(T parameter) => _execute(parameter);

        /// <summary>
        /// Always true here: unlike Prism, this stub takes no canExecute delegate for
        /// DelegateCommand&lt;T&gt;.
        /// </summary>
        bool ICommand.CanExecute(object parameter) => true;

        void ICommand.Execute(object parameter) => Execute((T)parameter);
    }
}
