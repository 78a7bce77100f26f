/*
 * Stretches a dialog fragment's window to fill the screen and sets a fixed window background.
 */
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Wolf.Android.Views.Dialogs
{
    public abstract class BaseFullScreenDialogView<T> : BaseDialogFragment<T>
        where T : BaseViewModel, IMvxViewModel
    {
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Posting queues the resize on the view's thread instead of running it inside this
            // callback.
            view?.Post(MakeFullScreen);
        }

        private void MakeFullScreen()
        {
            Dialog?.Window?.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            Dialog?.Window?.SetBackgroundDrawableResource(2131100432);
        }
    }
}
