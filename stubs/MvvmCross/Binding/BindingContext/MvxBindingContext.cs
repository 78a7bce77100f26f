// Stand-in for MvvmCross 5.x MvvmCross.Binding.BindingContext: the binding context a view owns (IMvxDataConsumer,
// IMvxBindingContext, IMvxBindingContextOwner, MvxBindingContext): its data context (the view model), the
// bindings made on it, and the bindings delayed until a data context is first set.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }

    public interface IMvxBindingContext : IMvxDataConsumer
    {
        event EventHandler DataContextChanged;

        void DelayBind(Action action);

        void RegisterBinding(object target, IDisposable binding);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<Action> delayedActions = new List<Action>();
        private readonly List<KeyValuePair<object, IDisposable>> bindings = new List<KeyValuePair<object, IDisposable>>();
        private object dataContext;

        public MvxBindingContext()
        {
        }

        public MvxBindingContext(object dataContext)
        {
            this.dataContext = dataContext;
        }

        public event EventHandler DataContextChanged;

        public object DataContext
        {
            get => dataContext;
            set
            {
                if (ReferenceEquals(dataContext, value))
                    return;
                dataContext = value;
                OnDataContextChange();
                DataContextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Runs at once if a data context is set, else when the first is.</summary>
        public void DelayBind(Action action)
        {
            if (dataContext != null)
                action();
            else
                delayedActions.Add(action);
        }

        public void RegisterBinding(object target, IDisposable binding)
        {
            bindings.Add(new KeyValuePair<object, IDisposable>(target, binding));
        }

        public void ClearAllBindings()
        {
            var toDispose = bindings.ToArray();
            bindings.Clear();
            foreach (var binding in toDispose)
                binding.Value.Dispose();
        }

        protected virtual void OnDataContextChange()
        {
            if (dataContext == null || delayedActions.Count == 0)
                return;
            var actions = delayedActions.ToArray();
            delayedActions.Clear();
            foreach (var action in actions)
                action();
        }
    }
}
