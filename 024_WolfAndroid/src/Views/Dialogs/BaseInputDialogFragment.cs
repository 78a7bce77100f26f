/*
 * Base for input dialogs, which show centered windows. Unless a subclass overrides DimBackground,
 * the dimmed backdrop behind the dialog is removed. After the view is created, a keyboard
 * placement helper is bound to the activity, view and dialog window. CleanUp disposes that helper.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;

using Shire.Android.Util;
using Shire.Core.ShireMvx;

using Wolf.Android.Util;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.Dialogs
{
    public abstract class BaseInputDialogFragment<T> : BaseDialogFragment<T>, IProfileToolbarDialog where T : BaseViewModel
    {
        protected virtual bool DimBackground => false;
        private DialogFragmentPlacementKeyboardUtil keyboardUtil;

        /// <summary>
        /// The window is set up before base inflation, so Dialog must already exist when this runs.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Remove dim behind dialog
            Window window = Dialog.Window;

            window.SetGravity(GravityFlags.Center);
            if (!DimBackground)
            {
                window.ClearFlags(WindowManagerFlags.DimBehind);
            }

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Needs View and Dialog.Window, so it runs after the base view creation.
            keyboardUtil = new DialogFragmentPlacementKeyboardUtil((Activity)Activity, View, Dialog.Window);
            keyboardUtil.Enable();
        }

        protected override void CleanUp()
        {
            if (keyboardUtil != null)
            {
                keyboardUtil.Dispose();
                // Set to null after disposal so a second CleanUp call does not dispose it again.
                keyboardUtil = null;
            }
        }
    }
}
