using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace FoodSafety.Common
{
    /// <summary>
    /// Command whose handler is awaited. The handler gets the command parameter, or nothing for
    /// the parameterless form; handlers guard themselves with IsBusy, so the command can always
    /// execute.
    /// </summary>
    public class AsyncRelayCommand : ICommand
    {
        private readonly Func<object, Task> _execute;

        public AsyncRelayCommand(Func<Task> execute) : this(parameter => execute())
        {
        }

        public AsyncRelayCommand(Func<object, Task> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// Starts the handler without waiting for it, as a bound button does.
        /// </summary>
        public async void Execute(object parameter) => await ExecuteAsync(parameter);

        /// <summary>
        /// Runs the handler and returns its task, for callers that wait for the result.
        /// </summary>
        public Task ExecuteAsync(object parameter) => _execute(parameter);
    }
}
