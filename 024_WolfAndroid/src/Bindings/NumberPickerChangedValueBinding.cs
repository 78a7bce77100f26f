/*
 * Two-way binding whose bound value is an MvxCommand<int>. SetValue stores the command and hooks
 * the picker's ValueChanged event, and each later change runs the command with the picker's new
 * index. Disposing with isDisposing true unhooks the handler and drops the command.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Core.ViewModels;

namespace Wolf.Android.Bindings
{
    public class NumberPickerChangedValueBinding : MvxTargetBinding
    {
        MvxCommand<int> command;

        protected NumberPicker NumberPicker => (NumberPicker)Target;

        public NumberPickerChangedValueBinding(NumberPicker target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "Object is not of type NumberPicker");
            }
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override Type TargetType => typeof(MvxCommand<int>);

        public override void SetValue(object value)
        {
            // Any value of another type leaves command null, so picker changes are then ignored.
            command = value as MvxCommand<int>;

            // Removing before adding keeps exactly one handler attached when SetValue runs more
            // than once.
            NumberPicker.ValueChanged -= OnValueChanged;
            NumberPicker.ValueChanged += OnValueChanged;
        }

        void OnValueChanged(object sender, NumberPicker.ValueChangeEventArgs e)
        {
            command?.Execute(e.NewVal);
        }

        protected override void FireValueChanged(object newValue)
        {
            base.FireValueChanged(newValue);
        }

        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            if (isDisposing)
            {
                NumberPicker.ValueChanged -= OnValueChanged;
                command = null;
            }
        }
    }
}
