/*
 * Supplies an abstract OK/Cancel confirmation dialog. Subclasses provide Title and Description,
 * and OnViewCreated writes them into the layout along with the OK and Cancel labels. It then calls
 * SetBindings, so subclasses can wire the exposed views. CleanUp disposes each view reference and
 * clears it.
 */
using Android.OS;
using Android.Views;
using Shire.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace Wolf.Android.Views.Dialogs
{
    public abstract class BaseDialogConfirmationView<TViewModel> : BaseDialogFragment<TViewModel> where TViewModel : BaseViewModel, IMvxViewModel
    {
        protected abstract string Title { get; }
        protected abstract string Description { get; }
        
        protected FenrevioTextView TitleView { get; private set; }
        protected FenrevioTextView DescriptionView { get; private set; }
        protected FenrevioTextView OkBtn { get; private set; }
        protected FenrevioTextView CancelBtn { get; private set; }
        protected override int LayoutId => Resource.Layout.dialog_confirmation_layout;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            TitleView = view.FindViewById<FenrevioTextView>(2131429488);
            TitleView.Text = Title;
            DescriptionView = view.FindViewById<FenrevioTextView>(2131427825);
            DescriptionView.Text = Description;
            OkBtn = view.FindViewById<FenrevioTextView>(2131428656);
            OkBtn.Text = AppStrings.ok;
            CancelBtn = view.FindViewById<FenrevioTextView>(2131427584);
            CancelBtn.Text = AppStrings.cancel;

            // SetBindings is called last, so TitleView, DescriptionView, OkBtn and CancelBtn are
            // already assigned when subclasses bind them.
            SetBindings(view);
        }

        protected abstract void SetBindings(View view);

        /// <summary>
        /// Disposing and then nulling each view lets a repeated CleanUp do nothing, because the
        /// null-conditional calls skip cleared references.
        /// </summary>
        protected override void CleanUp()
        {
            TitleView?.Dispose();
            TitleView = null;
            DescriptionView?.Dispose();
            DescriptionView = null;
            OkBtn?.Dispose();
            OkBtn = null;
            CancelBtn?.Dispose();
            CancelBtn = null;
        }
    }
}
