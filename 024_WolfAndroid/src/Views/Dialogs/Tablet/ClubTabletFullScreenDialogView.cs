/*
 * Gives tablet dialogs a full-screen, undimmed, transparent window with no title. When the view
 * model finishes initializing, the dialog window is restyled and stretched to fill the screen.
 * OnCreateDialog removes the title bar right after the dialog is built. Subclasses supply their
 * bindings through the abstract SetupBindings, and CleanUp drops the cached window.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Wolf.Android.Services.Theme;
using Wolf.Core.ViewModels.Dialogs.Tablet;
using MvvmCross.Platform;

using System.Runtime.CompilerServices;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.Dialogs.Tablet
{
    public abstract class ClubTabletFullScreenDialogView<TView, TViewModel> : BaseDialogFragment<TViewModel>
        where TView : BaseDialogFragment, IMvxBindingContextOwner
        where TViewModel : ClubTabletFullScreenDialogViewModel, IMvxViewModel
    {
        private Window window;

        protected abstract void SetupBindings(MvxFluentBindingDescriptionSet<TView, TViewModel> bindingSet);

        protected override void ViewModelInitialized(object sender, System.EventArgs args)
        {
            window = Dialog.Window;
            if (window != null)
            {
                window.SetBackgroundDrawableResource(Resource.Color.black_transparent);
                // Clearing DimBehind leaves the content behind the dialog undarkened, so only the
                // transparent background shows.
                window.ClearFlags(WindowManagerFlags.DimBehind);

                window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                this.SetStyle((int)global::Android.App.DialogFragmentStyle.NoFrame, Resource.Style.Theme_Spiral_Dates);
            }
        }

        public override global::Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);

            if (dialog != null)
            {
                // Requested right after creation, before any content is set, because Android
                // rejects feature requests once content exists.
                dialog.Window?.RequestFeature(WindowFeatures.NoTitle);
            }

            return dialog;
        }

        protected override void CleanUp()
        {
            // Only releases the cached window reference; no views are disposed here.
            window = null;
        }
    }
}
