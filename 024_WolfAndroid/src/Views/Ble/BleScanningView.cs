/*
 * Runs the Bluetooth scanning dialog: it plays a looping Lottie animation and checks the Bluetooth
 * permissions and location services that scanning depends on. When the view is created, the
 * animation starts in the circling segment, and the first repeat of that loop switches it to the
 * infinity segment. The permission request goes through the fragment's own request API. Its result
 * either restarts the scan after a short delay or closes the view model. If location services are
 * off, the user is prompted and the scan is cancelled.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;

using Com.Airbnb.Lottie;

using fenreVio.Collections;

using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Plugins.Visibility;

using Shire.Android.Controls;
using Shire.Android.Util;
using Shire.Core.ShireMvx;

using Wolf.Android.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Ble;
using Wolf.Core.ViewModels.Dialogs;

namespace Wolf.Android.Views.Ble
{
    public class BleScanningView : BaseBleView<BleScanningViewModel>, Animator.IAnimatorListener
    {
        /// <summary>
        /// Created in OnViewCreated and released in CleanUp. Setting it to null there makes
        /// PlayAnimation return early if called after teardown.
        /// </summary>
        private LottieAnimationView LottieAnimationView;

        /// <summary>
        /// Read by OnAnimationRepeat to decide whether to move from the circling segment to the
        /// infinity segment.
        /// </summary>
        private BleAnimationSequence CurrentAnimationSequence;

        // Sometimes the cancel is instantaneous and the lottie animation does not appear.  By adding a delay it prevents the user from ever have
        // seeing this issue.
        private const int CancelScanDelayMs = 500;

        /// <summary>
        /// Request code sent with the permission request; OnRequestPermissionsResult ignores
        /// results that carry any other code.
        /// </summary>
        private const int PermissionsRequestManageDevicesCode = 2346;

        protected override int LayoutId
        {
            get
            {
                // Tablets get a separate layout resource; all other devices use the default one.
                if (IsTablet)
                {
                    return Resource.Layout.ble_scanning_view_tablet;
                }

                return Resource.Layout.ble_scanning_view;
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            LottieAnimationView = View.FindViewById<LottieAnimationView>(Resource.Id.ble_scanningview_animation_image);
            LottieAnimationView.AddAnimatorListener(this);

            PlayAnimation(BleAnimationSequence.CirclingScanning);

            // prompt for permissions if needed
            PromptForPermissionsIfNeeded();
        }

        protected override void ApplyBindings(bool canClose)
        {
            // Guard flag so repeated calls create no duplicate binding sets.
            if (bindingsApplied)
            {
                return;
            }
            bindingsApplied = true;

            // Back presses and outside touches never dismiss this dialog; closing happens only
            // through the view model.
            Cancelable = false;

            var btnDismiss = View.FindViewById<ImageButton>(Resource.Id.dialog_dismiss_button);
            var title = View.FindViewById<FenrevioTextView>(Resource.Id.ble_scanningview_title);
            var scanningText = View.FindViewById<FenrevioTextView>(Resource.Id.ble_scanningview_scanning_text);
            var powerOnText = View.FindViewById<FenrevioTextView>(Resource.Id.ble_scanningview_poweron_text);
            var bleTurnOnText = View.FindViewById<FenrevioTextView>(Resource.Id.ble_scanningview_bleoff_text);
            var set = this.CreateBindingSet<BleScanningView, BleScanningViewModel>();
            // The dismiss click is wired only when closing is allowed, though the button's
            // visibility is bound to CanClose below in every case.
            if (canClose)
            {
                set.Bind(btnDismiss)
                    .For(MvxBindingHelpers.ClickEvent(btnDismiss))
                    .To(vm => vm.Dismiss);
            }
            // The text bindings are OneTime, so later changes to these view model strings do not
            // reach the labels.
            set.Bind(title)
                .For(v => v.Text)
                .To(vm => vm.TitleText)
                .OneTime();
            set.Bind(scanningText)
                .For(v => v.Text)
                .To(vm => vm.BeSureText)
                .OneTime();
            set.Bind(powerOnText)
                .For(v => v.Text)
                .To(vm => vm.PowerOnText)
                .OneTime();
            set.Bind(bleTurnOnText)
                .For(v => v.Text)
                .To(vm => vm.BleOnText)
                .OneTime();
            set.Bind(btnDismiss)
                .For(v => v.Visibility)
                .To(vm => vm.CanClose)
                .WithConversion(new MvxVisibilityValueConverter());
            set.Apply();
        }

        private void PlayAnimation(BleAnimationSequence sequence)
        {
            // Does nothing until both the view and the view model's animation table exist, for
            // example before OnViewCreated or after CleanUp.
            if (LottieAnimationView == null || ViewModel?.AnimationDictionary == null ||
                ViewModel?.AnimationDictionary[sequence] == null)
            {
                return;
            }
            // Pausing first lets the range and position change without the old segment advancing
            // meanwhile.
            LottieAnimationView.PauseAnimation();

            // Item1 and Item2 are passed to Lottie as the lower and upper progress bounds of the
            // segment, and the segment loops within them.
            var startFrame = ViewModel.AnimationDictionary[sequence].Item1;
            var endFrame = ViewModel.AnimationDictionary[sequence].Item2;

            LottieAnimationView.SetMinAndMaxProgress(startFrame, endFrame);
            LottieAnimationView.Loop(true);

            LottieAnimationView.Progress = startFrame;

            LottieAnimationView.ResumeAnimation();
            // Recorded only after playback resumes, so a skipped call leaves the previous sequence
            // in place.
            CurrentAnimationSequence = sequence;
        }

        public void OnAnimationRepeat(Animator animation)
        {
            // The circling segment plays through once. On its first repeat the view switches to
            // the infinity segment, and from then on this check is false, so that segment keeps
            // looping.
            if (CurrentAnimationSequence == BleAnimationSequence.CirclingScanning)
            {
                PlayAnimation(BleAnimationSequence.InfinityScanning);
            }
        }

        #region Permissions

        private void PromptForPermissionsIfNeeded()
        {
            var permissions = PermissionsServiceAndroid.BlePermissions;
            RequestPermissions(permissions);
        }

        private void RequestPermissions(PermissionType[] permissions)
        {
            // Without a permissions service, or in RoboRun mode, neither permissions nor location
            // services are checked.
            if (!Mvx.TryResolve(out IPermissionsService permissionsService) ||
                ViewModel.IsRoboRunMode)
            {
                return;
            }

            // If the permissions are already held, the system prompt is skipped and the location
            // check comes next.
            if (permissionsService.HasPermissions(permissions))
            {
                PromptForLocationServicesIfNeeded(View.Context);

                return;
            }

            // Calls the fragment's RequestPermissions overload with the platform permission
            // strings. The answer arrives in OnRequestPermissionsResult.
            RequestPermissions(permissionsService.GetStrings(permissions), PermissionsRequestManageDevicesCode);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // this runs if the system runtime permissions prompt is never shown for some reason, this should not happen
            if (requestCode != PermissionsRequestManageDevicesCode || (grantResults?.CountSafe() ?? 0) == 0)
            {
                return;
            }

            // Android reports granted as zero and denied as negative, so every entry must be
            // non-negative for the scan to restart.
            if (grantResults?.All(x => (int)x >= (int)Permission.Granted) == true)
            {
                // start scan again after a short delay
                System.Threading.Tasks.Task.Run(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(CancelScanDelayMs).ConfigureAwait(false);

                    ViewModel?.RestartScan.Execute();
                });
                PromptForLocationServicesIfNeeded(View.Context);
            }
            else
            {
                // Denying any requested permission closes the scanning view.
                ViewModel.CloseViewModel.Execute();
            }
        }

        private void PromptForLocationServicesIfNeeded(Context context)
        {
            // location services are either off or on but not having permission (on api 29+)
            if (LocationServicesUtil.IsLocationServicesEnabled(context))
            {
                return;
            }

            // The prompt is delayed by the same interval. The ViewModel check skips it if the view
            // model is gone by the time the delay ends.
            System.Threading.Tasks.Task.Run(async () =>
            {
                await System.Threading.Tasks.Task.Delay(CancelScanDelayMs).ConfigureAwait(false);

                if (ViewModel != null)
                {
                    await LocationServicesUtil.PromptForLocationServices(Activity, context, false).ConfigureAwait(false);

                    // cancel scan
                    ViewModel.CancelScan();
                }
            });
        }

        #endregion // permissions

        public void OnAnimationCancel(Animator animation)
        {
            // not used
        }

        public void OnAnimationEnd(Animator animation)
        {
            // not used
        }

        public void OnAnimationStart(Animator animation)
        {
            // not used
        }

        protected override void CleanUp()
        {
            // The listener is removed so that no repeat callback can reach PlayAnimation after the
            // view is disposed.
            if (LottieAnimationView != null)
            {
                LottieAnimationView.CancelAnimation();
                LottieAnimationView.RemoveAnimatorListener(this);
                LottieAnimationView.Dispose();
                LottieAnimationView = null;
            }
        }
    }
}
