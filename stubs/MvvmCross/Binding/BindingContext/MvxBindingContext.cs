// Stand-in for MvvmCross 5.x MvvmCross.Binding.BindingContext: the binding context a view owns (IMvxDataConsumer,
// IMvxBindingContext, IMvxBindingContextOwner, MvxBindingContext, MvxTaskBasedBindingContext): its data context
// (the view model), the bindings made on it - each moved to a new data context when it changes - and the
// bindings delayed until a data context is first set.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Binding.Bindings;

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

        void RegisterBinding(object target, IMvxUpdateableBinding binding);

        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext, IDisposable
    {
        private readonly List<Action> delayedActions = new List<Action>();
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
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

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
        }

        public void ClearAllBindings()
        {
            var toDispose = bindings.ToArray();
            bindings.Clear();
            foreach (var binding in toDispose)
                binding.Value.Dispose();
        }

        public void Dispose()
        {
            ClearAllBindings();
            delayedActions.Clear();
        }

        protected virtual void OnDataContextChange()
        {
            UpdateBindings(bindings.ToArray(), dataContext);

            if (dataContext == null || delayedActions.Count == 0)
                return;
            var actions = delayedActions.ToArray();
            delayedActions.Clear();
            foreach (var action in actions)
                action();
        }

        protected virtual void UpdateBindings(KeyValuePair<object, IMvxUpdateableBinding>[] toUpdate, object newDataContext)
        {
            foreach (var binding in toUpdate)
                binding.Value.DataContext = newDataContext;
        }
    }

    /// <summary>Moves its bindings to a new data context on a worker task, unless asked to run synchronously.</summary>
    public class MvxTaskBasedBindingContext : MvxBindingContext
    {
        public MvxTaskBasedBindingContext()
        {
        }

        public MvxTaskBasedBindingContext(object dataContext)
            : base(dataContext)
        {
        }

        public bool RunSynchronously { get; set; }

        protected override void UpdateBindings(KeyValuePair<object, IMvxUpdateableBinding>[] toUpdate, object newDataContext)
        {
            if (RunSynchronously)
                base.UpdateBindings(toUpdate, newDataContext);
            else
                Task.Run(() => base.UpdateBindings(toUpdate, newDataContext));
        }
    }
}
