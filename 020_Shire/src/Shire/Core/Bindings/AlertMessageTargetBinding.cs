/*
 * Shows a bound string as an alert on the target and skips null, empty and whitespace-only values,
 * so clearing the source property shows nothing.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Shire.Core.Interfaces;

namespace Shire.Core.Bindings
{
    public class AlertMessageTargetBinding : MvxTargetBinding<IShowAlertMessage, string>
    {
        public override string BindingName => "AlertMessage";
        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public AlertMessageTargetBinding(IShowAlertMessage target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IShowAlertMessage");
            }
        }

        public override void SetValue(object value)
        {
            // The cast accepts null but throws InvalidCastException for any value that is not a
            // string.
            var message = (string)value;
            if (!string.IsNullOrWhiteSpace(message))
            {
                Target?.ShowAlertMessage(message);
            }
        }
    }
}
