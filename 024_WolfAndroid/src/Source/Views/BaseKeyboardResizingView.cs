using Android.OS;
using Android.Views;
using Wolf.Android.Views;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Source.Views
{
    /// <summary>
    /// Base of the screens with text entry: the window shrinks to the space above the soft keyboard, so the field
    /// being typed in stays in view.
    /// </summary>
    public abstract class BaseKeyboardResizingView<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : BaseViewModel
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Window?.SetSoftInputMode(SoftInput.AdjustResize);
        }
    }
}
