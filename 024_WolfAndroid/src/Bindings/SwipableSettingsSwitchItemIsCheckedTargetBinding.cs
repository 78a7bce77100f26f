/*
 * Two-way binding of a SwipableSettingsSwitchItem's checked state. Values from the view model set
 * IsChecked, and the item's IsCheckedChanged event sends its current IsChecked back through
 * FireValueChanged. _subscribed records whether SubscribeToEvents attached the handler, so Dispose
 * removes it only in that case.
 */
using System.Reflection;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platform.Platform;
using Wolf.Android.Controls;

namespace Wolf.Android.Bindings
{
    public class SwipableSettingsSwitchItemIsCheckedTargetBinding : MvxPropertyInfoTargetBinding<SwipableSettingsSwitchItem>
    {
        private bool _subscribed;

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public SwipableSettingsSwitchItemIsCheckedTargetBinding(object target, PropertyInfo targetPropertyInfo) : base(target, targetPropertyInfo)
        {
        }

        /// <summary>
        /// A target that isn't a SwipableSettingsSwitchItem is ignored; a null or non-bool value
        /// throws at the unboxing cast.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            var settingsItem = target as SwipableSettingsSwitchItem;
            if (settingsItem == null)
            {
                return;
            }

            var boolValue = (bool)value;
            settingsItem.IsChecked = boolValue;
        }

        public override void SubscribeToEvents()
        {
            // Without a view, only an error trace is written and _subscribed stays false.
            var settingsItem = View;
            if (settingsItem == null)
            {
                MvxBindingTrace.Trace(MvxTraceLevel.Error,
                                      "Error - View is null in SettingsSwitchItemIsCheckedTargetBinding");
                return;
            }

            _subscribed = true;
            settingsItem.IsCheckedChanged += HandleIsCheckedChanged;
        }

        /// <summary>
        /// Reads IsChecked from the item rather than using the event's bool argument.
        /// </summary>
        private void HandleIsCheckedChanged(object sender, bool e)
        {
            var settingsItem = View;
            if (settingsItem == null)
            {
                return;
            }

            FireValueChanged(settingsItem.IsChecked);
        }

        protected override void Dispose(bool isDisposing)
        {
            // The base dispose runs first; the handler is then removed only when disposing and
            // only if it was attached.
            base.Dispose(isDisposing);

            if (isDisposing)
            {
                var settingsItem = View;
                if (settingsItem != null && _subscribed)
                {
                    settingsItem.IsCheckedChanged -= HandleIsCheckedChanged;
                    _subscribed = false;
                }
            }
        }
    }
}
