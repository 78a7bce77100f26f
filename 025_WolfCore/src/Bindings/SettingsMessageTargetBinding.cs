/*
 * Shows a bound string on a view implementing ISettingsMessage, one way from the view model; only
 * non-empty strings reach the view.
 */
using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Core.Interfaces;

namespace Wolf.Core.Bindings
{
    /// <summary>
    /// Target binding that sets a message on a <see cref="ISettingsMessage"/> interface.
    /// </summary>
    public class SettingsMessageTargetBinding : MvxTargetBinding
    {
        protected ISettingsMessage MessageTarget
        {
            get { return (ISettingsMessage)Target; }
        }

        public SettingsMessageTargetBinding(ISettingsMessage target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target", "Object must implement ISettingsMessage");
            }
        }


        public override Type TargetType
        {
            get { return typeof(string); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        public override void SetValue(object value)
        {
            // The as-cast turns a non-string value into null, which the check below then drops.
            var newMessageText = value as string;

            // Null and empty strings are both skipped, so binding an empty string cannot clear a
            // message already shown.
            if(!string.IsNullOrEmpty(newMessageText))
            {
                MessageTarget?.ShowSettingsMessage(newMessageText);
            }
        }
    }
}
