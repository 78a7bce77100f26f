// Stand-in for MvvmCross 5.x MvvmCross.Core.ViewModels commands (IMvxCommand, IMvxCommand<T>, MvxCommand,
// MvxCommand<T>, IMvxAsyncCommand, IMvxAsyncCommand<T>, MvxAsyncCommand, MvxAsyncCommand<T>).
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Core.ViewModels
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();

        void Execute();

        bool CanExecute();
    }

    public interface IMvxCommand<in T> : IMvxCommand
    {
        void Execute(T parameter);

        bool CanExecute(T parameter);
    }

    public interface IMvxAsyncCommand : IMvxCommand
    {
        Task ExecuteAsync(object parameter = null);
    }

    public interface IMvxAsyncCommand<in T> : IMvxCommand<T>, IMvxAsyncCommand
    {
        Task ExecuteAsync(T parameter);
    }

    /// <summary>CanExecuteChanged, raised on the main thread.</summary>
    public abstract class MvxCommandBase
    {
        /// <summary>
        /// This is a plain event, so it holds its subscribers strongly. MvvmCross by default keeps
        /// CanExecuteChanged subscribers through weak references.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            if (Mvx.TryResolve(out IMvxMainThreadDispatcher dispatcher))
                dispatcher.RequestMainThreadAction(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
            else
                CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute();

        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute();
        }

        public void Execute() => Execute(null);
    }

    public class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => canExecute == null || canExecute(Cast(parameter));

        public bool CanExecute() => CanExecute(null);

        public bool CanExecute(T parameter) => canExecute == null || canExecute(parameter);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute(Cast(parameter));
        }

        public void Execute() => Execute(null);

        public void Execute(T parameter)
        {
            if (CanExecute(parameter))
                execute(parameter);
        }

        internal static T Cast(object parameter) => parameter == null ? default(T) : (T)parameter;
    }

    /// <summary>Runs a task; unless concurrent runs are allowed, it cannot execute while one runs.</summary>
    public abstract class MvxAsyncCommandBase : MvxCommandBase
    {
        private readonly bool allowConcurrentExecutions;
        private int concurrentExecutions;

        protected MvxAsyncCommandBase(bool allowConcurrentExecutions)
        {
            this.allowConcurrentExecutions = allowConcurrentExecutions;
        }

        protected bool IsRunning => System.Threading.Volatile.Read(ref concurrentExecutions) > 0;

        public bool CanExecute(object parameter)
            => (allowConcurrentExecutions || !IsRunning) && CanExecuteImpl(parameter);

        public bool CanExecute() => CanExecute(null);

        public void Execute(object parameter)
        {
            ExecuteAsync(parameter).ContinueWith(
                t => MvxTrace.Trace(MvxTraceLevel.Error, "mvx", "Async command failed: {0}", t.Exception),
                TaskContinuationOptions.OnlyOnFaulted);
        }

        public void Execute() => Execute(null);

        /// <summary>
        /// No cancellation token reaches the task. MvvmCross's async commands also accept a
        /// Func&lt;CancellationToken, Task&gt; and offer CancelExecution.
        /// </summary>
        public async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter))
                return;

            System.Threading.Interlocked.Increment(ref concurrentExecutions);
            RaiseCanExecuteChanged();
            try
            {
                await ExecuteImplAsync(parameter);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref concurrentExecutions);
                RaiseCanExecuteChanged();
            }
        }

        protected abstract bool CanExecuteImpl(object parameter);

        protected abstract Task ExecuteImplAsync(object parameter);
    }

    public class MvxAsyncCommand : MvxAsyncCommandBase, IMvxAsyncCommand
    {
        private readonly Func<Task> execute;
        private readonly Func<bool> canExecute;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        protected override bool CanExecuteImpl(object parameter) => canExecute == null || canExecute();

        protected override Task ExecuteImplAsync(object parameter) => execute();
    }

    public class MvxAsyncCommand<T> : MvxAsyncCommandBase, IMvxAsyncCommand<T>
    {
        private readonly Func<T, Task> execute;
        private readonly Func<T, bool> canExecute;

        public MvxAsyncCommand(Func<T, Task> execute, Func<T, bool> canExecute = null, bool allowConcurrentExecutions = false)
            : base(allowConcurrentExecutions)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public bool CanExecute(T parameter) => CanExecute((object)parameter);

        public void Execute(T parameter) => Execute((object)parameter);

        public Task ExecuteAsync(T parameter) => ExecuteAsync((object)parameter);

        protected override bool CanExecuteImpl(object parameter) => canExecute == null || canExecute(MvxCommand<T>.Cast(parameter));

        protected override Task ExecuteImplAsync(object parameter) => execute(MvxCommand<T>.Cast(parameter));
    }
}
