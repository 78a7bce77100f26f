/*
 * Typed base over MvvmCross's target binding that exposes Target cast to TTarget and reports
 * TValue as the binding's value type.
 */
using System;
using MvvmCross.Binding.Bindings.Target;

namespace Shire.Core.Bindings
{
    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding
    {
        public abstract string BindingName { get; }

        protected TTarget Target
        {
            // The cast throws InvalidCastException if the object passed to the constructor is not
            // a TTarget.
            get { return (TTarget)base.Target; }
        }

        public override Type TargetType
        {
            get { return typeof(TValue); }
        }

        protected MvxTargetBinding(object target) : base(target)
        {

        }
    }
}
