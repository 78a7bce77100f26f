/*
 * Hosts the live schedule as a toolbar web view activity bound to LiveScheduleViewModel. SetupView
 * binds only the toolbar title, creates the web view and adds the shared toolbar bindings before
 * applying the set. Dismiss clears the launch extras and closes the navigation drawer dialog
 * fragment found by its tag. CleanUp releases the two held views after the base cleanup.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform.Core;
using Shire.Android.ShireMvx;
using Shire.Core.ShireMvx;
using Android.OS;
using System.Linq.Expressions;

using fenreVio.Extensions;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Core.Converters;
using Wolf.Android.Controls;
using Wolf.Core.ControlModels;
using Wolf.Core.Converters;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.Live;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.ViewModels.NavigationDrawer;

namespace Wolf.Android.Views.Live
{
    /// <summary>
    /// ClearTaskOnLaunch clears the activities above this one when the task is relaunched from the
    /// home screen. The listed configuration changes, including orientation and screen size, do not
    /// recreate the activity.
    /// </summary>
    [Activity(Theme = "@style/MainToolbarTheme.Light",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges =
            ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize,
        WindowSoftInputMode = SoftInput.AdjustNothing, ClearTaskOnLaunch = true)]
    public class LiveScheduleView : MainToolbarView<LiveScheduleViewModel>
    {
        private FenrevioTextView manualWorkoutTextView;

        private View loadingIndicator;

        protected override int LayoutResId => Resource.Layout.LibraryAthenaeumView;

        protected override int? MainLayoutId => Resource.Id.parent_layout;

        protected override int? ShowAnimationId => Resource.Animation.fragment_enter_anim;

        protected override int? HideAnimationId
        {
            get
            {
                // A null view model counts as disabled, so the exit animation is used only when
                // HideAnimationEnabled is true.
                if (!(ViewModel?.HideAnimationEnabled ?? false))
                    return null;
                return Resource.Animation.fragment_exit_anim;
            }
        }

        public override bool ShowFooterShadow => true;

        protected override void SetupView()
        {
            base.SetupView();

            var set = this.CreateBindingSet<LiveScheduleView, LiveScheduleViewModel>();

            set.Bind(Toolbar)
                .For(x => x.TitleText)
                .To(vm => vm.HeaderToolbarText);

            SetupWebView(false);

            this.AddToolbarBindings<LiveScheduleView, LiveScheduleViewModel>(set);

            set.Apply();
        }

        public void Dismiss()
        {
            //clear intent data so the lifecycle does not reload this vm
            Intent.Extras.Clear();
            DismissNavigationDrawer(typeof(NavigationDrawerViewModel));
        }

        protected void DismissNavigationDrawer(Type viewmodelType)
        {
            // The tag is derived from the view model type's full name. If no fragment has that
            // tag, or the one found is not a BaseDialogFragment, nothing is dismissed.
            var tag = ShireDialogFragmentUtil.GetTag(viewmodelType.FullName);
            var fragment = SupportFragmentManager.FindFragmentByTag(tag);
            (fragment as BaseDialogFragment)?.Dismiss();
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            // Each view is disposed and its field set to null, so a repeated CleanUp does not
            // dispose it twice.
            if (manualWorkoutTextView != null)
            {
                manualWorkoutTextView.Dispose();
                manualWorkoutTextView = null;
            }
            if (loadingIndicator != null)
            {
                loadingIndicator.Dispose();
                loadingIndicator = null;
            }

        }

        protected string Tag = "LiveWebview";
    }
}
