/*
 * A bindable owner that can display an alert message string.
 */
using MvvmCross.Binding.BindingContext;

namespace Shire.Core.Interfaces
{
    public interface IShowAlertMessage : IMvxBindingContextOwner
    {
        void ShowAlertMessage(string message);
    }
}
