/*
 * Shows a navigation drawer as a dialog. It sizes the drawer window to a fixed width with a
 * transparent background, binds a left swipe to the view model's close command, and closes the
 * drawer when the active console disconnects or loses confirmed key access. The first content
 * fragment is placed into the content container, and each later one replaces the current fragment
 * with a slide animation. CleanUp removes the attach handler and disposes the console
 * subscription.
 */
using System;
using System.Reactive.Linq;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Extensions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.ViewModels.NavigationDrawer;

namespace Wolf.Android.Views.NavigationDrawer
{
    public partial class NavigationDrawerView : BaseNavigationDrawerView<NavigationDrawerViewModel>
    {
        /// <summary>
        /// Null until the first content fragment arrives; its Id is the container id that later
        /// replacements target.
        /// </summary>
        private Fragment currentDrawerFragment;
        private IDisposable safetyKeyChangedSub;

        /// <summary>
        /// Reads the dimension resource in pixels and truncates it to an int.
        /// </summary>
        private int MeasuredWidthPx => (int)Resources.GetDimension(Resource.Dimension.nav_drawer_width);
        protected override int LayoutId => Resource.Layout.act_navigation_drawer;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var decorView = Dialog?.Window?.DecorView;
            // Window sizing needs layout parameters, so without them it waits until the decor view
            // attaches.
            if (decorView?.LayoutParameters != null)
                SetLayoutDimens();
            else if (decorView != null)
            {
                // Removing the handler before adding it keeps a repeated OnViewCreated from
                // registering it twice.
                decorView.ViewAttachedToWindow -= OnDecorViewAttachedToWindow;
                decorView.ViewAttachedToWindow += OnDecorViewAttachedToWindow;
            }

            // Create a binding for swipe left -> close drawer.
            var bindingSet = this.CreateBindingSet<NavigationDrawerView, NavigationDrawerViewModel>();
            var swipeLeftTarget = view.FindViewById<View>(Resource.Id.fl_container);
            bindingSet.Bind(swipeLeftTarget).For("SwipeLeft").To(vm => vm.CloseViewModel);
            bindingSet.Apply();

            if (Mvx.TryResolve(out ICurrentConsoleService currentConsoleService))
            {
                // Stays null if there is no active console, and CleanUp's null-conditional Dispose
                // allows for that; only changes into one of the two listed states pass the filter.
                safetyKeyChangedSub = currentConsoleService?.ActiveConsole?.WhenStateChanged
                    .Where(x => x.ChangedToState(ConsoleState.ConsoleDisconnected, ConsoleState.ConsoleKeyAccessNotConfirmed))
                    .SubscribeWithErrorLogging(SafetyKeyRemovedOrConsoleError);
            }
        }

        public override void DialogFragmentContentChanged(ShireFragment fragment)
        {
            base.DialogFragmentContentChanged(fragment);
            // The first fragment goes into fl_content, and later fragments replace whatever the
            // current fragment occupies.
            if (currentDrawerFragment == null)
                InitializeContentFragment(fragment);
            else
                SwapContentFragment(fragment);
        }

        /// <summary>
        /// The safety key was pulled or the console disconnected: the drawer closes.
        /// </summary>
        private void SafetyKeyRemovedOrConsoleError(Shire.Core.FitPro.Console.StateChange change)
        {
            // Null-conditional, so a state change arriving after the view model or command is gone
            // does nothing.
            ViewModel?.CloseViewModel?.Execute(null);
        }

        private void OnDecorViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs args)
        {
            // Detaching here means the sizing runs only on the first attach.
            Dialog.Window.DecorView.ViewAttachedToWindow -= OnDecorViewAttachedToWindow;
            SetLayoutDimens();
        }

        private void SetLayoutDimens()
        {
            var window = Dialog?.Window;
            if (window == null)
                return;
            // A height of -1 is MATCH_PARENT, so the drawer fills the window height at the fixed
            // width.
            window.SetLayout(MeasuredWidthPx, -1);
            window.SetBackgroundDrawableResource(Resource.Color.transparent);
        }

        private void InitializeContentFragment(ShireFragment fragment)
        {
            currentDrawerFragment = fragment;
            // CommitAllowingStateLoss lets the commit go ahead after the host's state is saved, at
            // the cost of losing it on restore.
            ChildFragmentManager
                .BeginTransaction()
                .Replace(Resource.Id.fl_content, fragment)
                .CommitAllowingStateLoss();
        }

        private void SwapContentFragment(ShireFragment fragment)
        {
            // Only API 26 and later add SetReorderingAllowed, and both branches otherwise build
            // the same transaction; keeping it off the back stack stops Back from returning to
            // earlier content.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                ChildFragmentManager
                    .BeginTransaction()
                    .SetCustomAnimations(Resource.Animation.slide_in_from_left, Resource.Animation.slide_out_to_left)
                    .SetReorderingAllowed(true)
                    .DisallowAddToBackStack()
                    .Replace(currentDrawerFragment.Id, fragment)
                    .CommitAllowingStateLoss();
            }
            else
            {
                ChildFragmentManager
                    .BeginTransaction()
                    .SetCustomAnimations(Resource.Animation.slide_in_from_left, Resource.Animation.slide_out_to_left)
                    .DisallowAddToBackStack()
                    .Replace(currentDrawerFragment.Id, fragment)
                    .CommitAllowingStateLoss();
            }
            // Set after committing, so the next swap replaces this fragment.
            currentDrawerFragment = fragment;
        }

        protected override void CleanUp()
        {
            if (Dialog?.Window?.DecorView != null)
                Dialog.Window.DecorView.ViewAttachedToWindow -= OnDecorViewAttachedToWindow;

            safetyKeyChangedSub?.Dispose();
            // Clearing the field makes a second CleanUp a no-op for the subscription.
            safetyKeyChangedSub = null;
        }
    }
}
