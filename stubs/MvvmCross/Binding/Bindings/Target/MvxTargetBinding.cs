// Stand-in for MvvmCross 5.x MvvmCross.Binding.Bindings.Target: the target side of a binding (IMvxTargetBinding,
// MvxTargetBinding, MvxConvertingTargetBinding, MvxPropertyInfoTargetBinding, MvxEventNameTargetBinding,
// MvxTargetChangedEventArgs):
// it sets the value on the target and reports the target's own changes.
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }

        MvxBindingMode DefaultMode { get; }

        void SubscribeToEvents();

        void SetValue(object value);

        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        private readonly WeakReference target;

        protected MvxTargetBinding(object target)
        {
            this.target = new WeakReference(target);
        }

        protected object Target => target.Target;

        public abstract Type TargetType { get; }

        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public virtual void SubscribeToEvents()
        {
        }

        public abstract void SetValue(object value);

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool isDisposing)
        {
        }
    }

    /// <summary>Sets values on a live target only, and not while the target is reporting its own change.</summary>
    public abstract class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool isUpdatingSource;

        protected MvxConvertingTargetBinding(object target)
            : base(target)
        {
        }

        /// <summary>
        /// The value reaches SetValueImpl unchanged. MvvmCross's converting binding first converts
        /// it to the target type through MakeSafeValue, and this stub has no such step.
        /// </summary>
        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Warning, "Weak Target is null in {0} - skipping set", GetType().Name);
                return;
            }
            if (isUpdatingSource)
                return;
            SetValueImpl(target, value);
        }

        protected abstract void SetValueImpl(object target, object value);

        /// <summary>
        /// Here a change reported while SetValueImpl is writing the target is still passed on.
        /// MvvmCross's converting binding drops changes raised while it is updating the target.
        /// </summary>
        protected override void FireValueChanged(object newValue)
        {
            isUpdatingSource = true;
            try
            {
                base.FireValueChanged(newValue);
            }
            finally
            {
                isUpdatingSource = false;
            }
        }
    }

    /// <summary>
    /// Binds a property of the target, found by reflection; the target's "{Property}Changed" event, when it has
    /// one, reports the target's own changes.
    /// </summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private EventInfo changedEvent;
        private Delegate changedHandler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target)
        {
            TargetPropertyInfo = targetPropertyInfo;
        }

        protected PropertyInfo TargetPropertyInfo { get; private set; }

        public override Type TargetType => TargetPropertyInfo.PropertyType;

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        protected override void SetValueImpl(object target, object value)
        {
            TargetPropertyInfo.SetValue(target, value);
        }

        public override void SubscribeToEvents()
        {
            var target = Target;
            changedEvent = target?.GetType().GetEvent(TargetPropertyInfo.Name + "Changed");
            if (changedEvent == null)
                return;
            changedHandler = MvxEventHandlers.Create(changedEvent.EventHandlerType, OnTargetChanged);
            changedEvent.AddEventHandler(target, changedHandler);
        }

        private void OnTargetChanged()
        {
            var target = Target;
            if (target != null)
                FireValueChanged(TargetPropertyInfo.GetValue(target));
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing && changedHandler != null)
            {
                var target = Target;
                if (target != null)
                    changedEvent.RemoveEventHandler(target, changedHandler);
                changedHandler = null;
            }
            base.Dispose(isDisposing);
        }
    }

    /// <summary>Binds a command to an event of the target: raising the event executes the command when it can.</summary>
    public class MvxEventNameTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo targetEvent;
        private readonly Delegate handler;
        private ICommand command;

        public MvxEventNameTargetBinding(object target, EventInfo targetEvent)
            : base(target)
        {
            this.targetEvent = targetEvent;
            handler = MvxEventHandlers.Create(targetEvent.EventHandlerType, OnEvent);
            targetEvent.AddEventHandler(target, handler);
        }

        public override Type TargetType => typeof(ICommand);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            command = value as ICommand;
        }

        /// <summary>
        /// The command always gets null as its parameter. MvvmCross's event binding passes the
        /// event's arguments by default, unless it is told not to.
        /// </summary>
        private void OnEvent()
        {
            var toExecute = command;
            if (toExecute != null && toExecute.CanExecute(null))
                toExecute.Execute(null);
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                var target = Target;
                if (target != null)
                    targetEvent.RemoveEventHandler(target, handler);
            }
            base.Dispose(isDisposing);
        }
    }

    public class MvxPropertyInfoTargetBinding<TView> : MvxPropertyInfoTargetBinding where TView : class
    {
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target, targetPropertyInfo)
        {
        }

        protected TView View => Target as TView;
    }

    /// <summary>A handler of any event delegate type that calls an action, whatever the event passes.</summary>
    public static class MvxEventHandlers
    {
        public static Delegate Create(Type eventHandlerType, Action action)
        {
            var invoke = eventHandlerType.GetMethod("Invoke");
            var parameters = invoke.GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            var body = Expression.Invoke(Expression.Constant(action));
            return Expression.Lambda(eventHandlerType, body, parameters).Compile();
        }
    }
}
