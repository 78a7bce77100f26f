using Android.OS;
using Android.Views;
using fenreVio.Extensions.Android;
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

        /// <summary>
        /// The layout that shrinks above the keyboard; with dismissKeyboardOnTouch a touch on it (outside the
        /// fields) hides the keyboard, and the touch goes on to the layout's own handlers.
        /// </summary>
        protected View RootLayout { get; private set; }

        protected void SetRootLayout(int rootLayoutId, bool dismissKeyboardOnTouch)
        {
            RootLayout = FindViewById(rootLayoutId);
            if (RootLayout != null && dismissKeyboardOnTouch)
            {
                RootLayout.Touch += (sender, e) =>
                {
                    this.DismissKeyboard();
                    e.Handled = false;
                };
            }
        }
    }
}
