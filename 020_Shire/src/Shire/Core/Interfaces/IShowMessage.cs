/*
 * A bindable owner that shows a message and raises OnMessageShown.
 */
using System;
using MvvmCross.Binding.BindingContext;

namespace Shire.Core.Interfaces
{
    public interface IShowMessage : IMvxBindingContextOwner
    {
        event EventHandler OnMessageShown;

        void ShowMessage(string message);
    }
}
