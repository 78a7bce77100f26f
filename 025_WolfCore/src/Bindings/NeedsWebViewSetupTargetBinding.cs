/*
 * MvvmCross one-way target binding that turns the bound value into a bool and, only when it is
 * true, calls WhenNeedsWebViewSetup on the target.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Platform;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Core.Interfaces;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Bindings
{
    public class NeedsWebViewSetupTargetBinding : MvxTargetBinding
    {
        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <summary>
        /// Direct cast: a target that does not implement INeedsWebViewSetup throws
        /// InvalidCastException on first use in SetValue, not in the constructor.
        /// </summary>
        protected INeedsWebViewSetup Implementer => (INeedsWebViewSetup)Target;

        public NeedsWebViewSetupTargetBinding(object target) : base(target)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target), "Object must implement INeedsWebviewSetup");
        }

        public override void SetValue(object value)
        {
            // Convert.ToBoolean gives false for null, so a null source value never triggers setup.
            var type = Convert.ToBoolean(value);

            //only fire it on true
            if (type && Implementer != null)
                Implementer.WhenNeedsWebViewSetup(type);
        }
    }
}
