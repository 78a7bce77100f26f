/*
 * Replaces a NumberPicker's displayed strings with a bound sequence and resets its range to match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public class NumberPickerItemsTargetBinding : MvxConvertingTargetBinding
    {
        NumberPicker NumberPicker => (NumberPicker)Target;

        public override Type TargetType => typeof(IEnumerable<string>);

        public NumberPickerItemsTargetBinding(object target) : base(target) { }

        protected override void SetValueImpl(object target, object value)
        {
            var items = (IEnumerable<string>)value;
            var listValues = items.ToArray();

            // The old array is detached before the range changes and the new array is attached
            // last. For example, three items give MinValue 0 and MaxValue 2; an empty sequence
            // gives MaxValue -1.
            NumberPicker.SetDisplayedValues(null);
            NumberPicker.MinValue = 0;
            NumberPicker.MaxValue = listValues.Length - 1;
            NumberPicker.SetDisplayedValues(listValues);
        }
    }
}
