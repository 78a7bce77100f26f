using System;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using Wolf.Android.Controls;

namespace Wolf.Android.Bindings
{
    /// <summary>
    /// One-way binding that sets the track drawable of an FenrevioSwitch from a resource id.
    /// </summary>
    public class SwitchFromResourceTargetBinding : MvxTargetBinding
    {
        protected FenrevioSwitch switchView => (FenrevioSwitch)Target;

        public SwitchFromResourceTargetBinding(FenrevioSwitch target)
            : base(target)
        {
        }

        public override Type TargetType => typeof(int);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // The cast throws if the value is null or not an int.
            int resourceId = (int)value;

            switchView?.SetTrackResource(resourceId);
        }
    }
}
