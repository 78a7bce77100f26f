/*
 * One-way binding that converts the bound value to bool and passes it to a target implementing
 * IOnBoolChanged.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target;

namespace Wolf.Android.Bindings
{
    /// <summary>
    /// Java-backed target that reacts to a bool pushed from the view model.
    /// </summary>
    public interface IOnBoolChanged : IJavaObject
    {
        void OnBoolChanged(bool focused);
    }

    public class OnBoolChangedTargetBinding : MvxTargetBinding
    {
        protected IOnBoolChanged Implementer => (IOnBoolChanged)Target;

        public OnBoolChangedTargetBinding(IOnBoolChanged target) : base(target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "Object must implement IOnFocusedLost");
            }
        }

        public override Type TargetType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        public override void SetValue(object value)
        {
            // Convert.ToBoolean maps null to false and throws for strings other than "True" or
            // "False", in any casing.
            bool boolValue = Convert.ToBoolean(value);

            Implementer?.OnBoolChanged(boolValue);
        }
    }
}
