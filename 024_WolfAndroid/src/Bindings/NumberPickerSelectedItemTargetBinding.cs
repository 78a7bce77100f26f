/*
 * Two-way binding between a NumberPicker's selected entry and a view-model value matched by its
 * string form. A value from the view model is looked up by text among the displayed values, and
 * its position becomes the picker index. A user change goes back through a Java listener, which
 * reads the displayed string at the new index and passes it to FireValueChanged. The listener is
 * attached in the constructor and removed on dispose.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    public class NumberPickerSelectedItemTargetBinding : MvxTargetBinding
    {
        ValueChangedListener valueChangedListener;

        NumberPicker NumberPicker => (NumberPicker)Target;

        public override Type TargetType => typeof(object);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        /// <summary>
        /// The target must be a NumberPicker or the property cast throws here, because the listener
        /// is attached at construction.
        /// </summary>
        public NumberPickerSelectedItemTargetBinding(object target) : base(target)
        {
            valueChangedListener = new ValueChangedListener(FireValueChanged);
            NumberPicker.SetOnValueChangedListener(valueChangedListener);
        }

        /// <summary>
        /// A null value or a value matching no entry leaves the selection as it is. With entries
        /// {"A","B","C"} and value "B", Value becomes 1; with duplicate entries the first match
        /// wins.
        /// </summary>
        public override void SetValue(object value)
        {
            string selectedItem = value?.ToString();
            if (selectedItem == null)
            {
                return;
            }

            var index = 0;
            foreach (var item in NumberPicker.GetDisplayedValues())
            {
                if(item == selectedItem)
                {
                    NumberPicker.Value = index;
                    return;
                }
                index++;
            }
        }

        /// <summary>
        /// Releases the listener and clears it on the picker whatever isDisposing is.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            valueChangedListener?.Dispose();
            valueChangedListener = null;

            NumberPicker.SetOnValueChangedListener(null);

            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Java-side change listener that forwards the newly selected display string to the
        /// binding.
        /// </summary>
        class ValueChangedListener : Java.Lang.Object, NumberPicker.IOnValueChangeListener
        {
            Action<object> fireValueChanged;

            public ValueChangedListener(Action<object> fireValueChanged)
            {
                this.fireValueChanged = fireValueChanged;
            }

            public void OnValueChange(NumberPicker picker, int oldVal, int newVal)
            {
                // Fires only on a real index change and sends the displayed string, not the index,
                // so the view model receives a string.
                if (oldVal != newVal)
                {
                    var values = picker.GetDisplayedValues();
                    fireValueChanged?.Invoke(values[newVal]);
                }
            }

            protected override void Dispose(bool disposing)
            {
                fireValueChanged = null;
                base.Dispose(disposing);
            }
        }
    }
}
