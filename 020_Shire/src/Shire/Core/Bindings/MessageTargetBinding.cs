/*
 * Shows bound strings as messages on an IShowMessage target. Once the target raises
 * OnMessageShown, the binding pushes an empty string back to the source. Blank values are never
 * shown, including that empty string when it comes back.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Shire.Core.Interfaces;

namespace Shire.Core.Bindings
{
    public class MessageTargetBinding : MvxTargetBinding<IShowMessage, string>
    {
        public override string BindingName => "Message";
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public MessageTargetBinding(IShowMessage target) : base(target)
        {
            if(target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IShowMessage");
            }
            // Removing before adding keeps at most one copy of this binding's handler on the
            // target.
            target.OnMessageShown -= OnMessageShown;
            target.OnMessageShown += OnMessageShown;
        }

        protected override void Dispose(bool isDisposing)
        {
            if (Target != null)
            {
                // The handler is detached before base disposal, so the target's event no longer
                // holds this binding alive or calls into it afterwards.
                Target.OnMessageShown -= OnMessageShown;
            }

            base.Dispose(isDisposing);
        }

        public override void SetValue(object value)
        {
            var message = (string)value;
            if (!string.IsNullOrWhiteSpace(message))
            {
                Target?.ShowMessage(message);
            }
        }

        private void OnMessageShown(object sender, EventArgs e)
        {
            // Resetting the source to "" makes a later assignment of the same message text a real
            // change, so that message is shown again.
            FireValueChanged("");
        }
    }
}
