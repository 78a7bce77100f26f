/*
 * Forwards a bound string to a view that implements IDisplayMessageToUser, one way from the view
 * model to the view; null values are dropped and the view decides how the text is shown.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Core.Interfaces;

namespace Wolf.Core.Bindings
{
    /// <summary>
    /// Target binding that attaches a message to a view.
    /// </summary>
    public class DisplayMessageToUserTargetBinding : MvxTargetBinding
    {
        protected IDisplayMessageToUser DisplayMessage
        {
            // If Target is null the cast yields null and the ?. call in SetValue skips the update;
            // a target without the interface throws InvalidCastException here.
            get { return (IDisplayMessageToUser)Target; }
        }

        public DisplayMessageToUserTargetBinding(Object target):base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement IDisplayMessageToUser");
            }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        public override void SetValue(object value)
        {
            // A direct cast, so a non-string value throws InvalidCastException; null passes the
            // cast and is skipped, while an empty string is still forwarded.
            var newMessageText = (string)value;
            if (newMessageText != null)
            {
                DisplayMessage?.DisplayMessageToUser(newMessageText);
            }
        }
    }
}
