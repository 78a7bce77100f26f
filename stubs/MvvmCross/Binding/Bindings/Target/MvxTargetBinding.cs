// Stand-in for MvvmCross 5.x MvvmCross.Binding.Bindings.Target: the target side of a binding (IMvxTargetBinding,
// MvxTargetBinding, MvxConvertingTargetBinding, MvxPropertyInfoTargetBinding, MvxTargetChangedEventArgs):
// it sets the value on the target and reports the target's own changes.
using System;
using System.Reflection;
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

    /// <summary>Binds a property of the target, found by reflection.</summary>
    public class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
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
    }

    public class MvxPropertyInfoTargetBinding<TView> : MvxPropertyInfoTargetBinding where TView : class
    {
        public MvxPropertyInfoTargetBinding(object target, PropertyInfo targetPropertyInfo)
            : base(target, targetPropertyInfo)
        {
        }

        protected TView View => Target as TView;
    }
}
