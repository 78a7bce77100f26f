/*
 * Runs the Android screen shown while a workout is being prepared. It finds its views, fills fixed
 * captions from AppStrings and picks a random background image. It binds visibility, text and
 * clicks to PreparingWorkoutViewModel, so the view model decides which of the legal, loading,
 * download, non-video, cancelling and press-start parts appear. It also forwards app background
 * and foreground events from the application's background handler to the view model. The activity
 * closes when the view model reports the workout should already have ended. SetupView creates the
 * subscriptions and the focus service that CleanUp later disposes, and Finish may route to the
 * dashboard first.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shire.Android.Controls;
using Shire.Android.Converters;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using Shire.Android;
using Wolf.Core.ViewModels.InWorkout;
using System;
using System.Threading.Tasks;
using System.Linq.Expressions;
using Wolf.Core.Resources;
using Wolf.Android.Util;
using Android.Graphics.Drawables;
using fenreVio.Extensions.Android;
using fenreVio.Extensions;
using Pelrenia.Core.Util;
using Wolf.Android.Services.Platform;
using Shire.Core.Interfaces;

namespace Wolf.Android.Views.InWorkout
{
    /// <summary>
    /// The listed ConfigurationChanges are delivered to the running activity rather than recreating
    /// it, so rotation or keyboard changes keep the bindings and subscriptions made in SetupView.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme.NoDashboardPreview", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode)]
    public class PreparingWorkoutView : BaseActivity<PreparingWorkoutViewModel>, IShowMessage
    {
        /// <summary>
        /// Kept only so CleanUp can dispose it; stays null when no service is registered.
        /// </summary>
        IAndroidActivityLifetimeFocusService activityLifetimeFocusService;
        /// <summary>
        /// Subscription handles for app background and foreground events; replaced in SetupView and
        /// disposed and cleared in CleanUp.
        /// </summary>
        IDisposable onBackgrounded;
        IDisposable onForegrounded;

        RelativeLayout legalView;
        FenrevioTextView legalTextView;
        FenrevioTextView videoLoadingTextView;
        FenrevioTextView downloadingVideoTextView;
        RelativeLayout cancelView;
        FenrevioTextView acceptButton;
        LinearLayout nonVideoView;

        ImageView backgroundImageView;
        FenrevioTextView startConsoleTextView;
        FenrevioTextView startConsolePreparingTextView;
        FenrevioTextView preparingPrepTextView;
        FenrevioTextView preparingExitTextView;
        FenrevioTextView preparingCancelPrepTextView;

        protected override int LayoutResId => Resource.Layout.activity_preparing_workout;
        protected override bool HideStatusBar => true;
        protected override ScreenOrientation PhoneOrientation => ScreenOrientation.SensorLandscape;
        protected override bool IsLandscapeInPortrait => false;
        /// <summary>
        /// Falls back to false while ViewModel is still null, so the screen is kept on only for a
        /// strength-mirror workout.
        /// </summary>
        protected override bool KeepScreenOn => ViewModel?.IsStrengthMirror ?? false;

        protected override void SetupView()
        {
            base.SetupView();

            // Runs before any view lookup or binding, right after the base setup.
            SetUpActivityLifetimeFocusService();

            legalView = FindViewById<RelativeLayout>(Resource.Id.legalView);
            legalTextView = FindViewById<FenrevioTextView>(Resource.Id.legalTextView);
            videoLoadingTextView = FindViewById<FenrevioTextView>(Resource.Id.videoProgressBarText);
            downloadingVideoTextView = FindViewById<FenrevioTextView>(Resource.Id.downloadingVideoTextView);

            cancelView = FindViewById<RelativeLayout>(Resource.Id.cancelView);
            acceptButton = FindViewById<FenrevioTextView>(Resource.Id.acceptButton);
            
            nonVideoView = FindViewById<LinearLayout>(Resource.Id.nonVideoView);

            var bindingSet = this.CreateBindingSet<PreparingWorkoutView, PreparingWorkoutViewModel>();
            // One converter instance is shared by every visibility binding below.
            var visibilityConverter = new VisibilityGoneValueConverter();

            backgroundImageView = FindViewById<ImageView>(Resource.Id.videoImageView);
            startConsoleTextView = FindViewById<FenrevioTextView>(Resource.Id.startConsoleTextView);
            startConsolePreparingTextView = FindViewById<FenrevioTextView>(Resource.Id.startConsolePreparingTextView);

            preparingPrepTextView = FindViewById<FenrevioTextView>(Resource.Id.prepPrepTextView);
            // These captions are assigned once here and are not bound, so they do not follow later
            // view model changes.
            preparingPrepTextView.Text = AppStrings.loading_workout;
            preparingExitTextView = FindViewById<FenrevioTextView>(Resource.Id.preparingExitTextView);
            preparingExitTextView.Text = AppStrings.exit_button;
            preparingCancelPrepTextView = FindViewById<FenrevioTextView>(Resource.Id.preparingCancelPrepTextView);
            preparingCancelPrepTextView.Text = AppStrings.cancelling_workout;

            legalTextView.Text = AppStrings.video_legal_disclaimer;
            videoLoadingTextView.Text = AppStrings.loading_workout;
            acceptButton.Text = AppStrings.accept;
            startConsoleTextView.Text = AppStrings.press_start_button;
            startConsolePreparingTextView.Text = AppStrings.press_start_button;

            // The background is set only when an IBackgroundImageUtil is registered; otherwise the
            // layout's own image stays. Next(n) returns 0 to n-1, so three images give index 0, 1
            // or 2.
            if (Mvx.TryResolve(out IBackgroundImageUtil backgroundImageUtil))
            {
                var imagesRes = backgroundImageUtil.GetPreparingWorkoutImages();
                var imageRes = imagesRes[new Random().Next(imagesRes.Length)];
                backgroundImageView.SetImageResource(imageRes);
            }

            // Accept and Exit taps run the view model's AcceptLegal and GoBack commands.
            bindingSet.Bind(acceptButton).For(MvxBindingHelpers.ClickEvent(acceptButton)).To(vm => vm.AcceptLegal);
            bindingSet.Bind(preparingExitTextView).For(MvxBindingHelpers.ClickEvent(preparingExitTextView)).To(vm => vm.GoBack);
            bindingSet.Bind(preparingExitTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowBackButton).WithConversion(visibilityConverter);

            bindingSet.Bind(legalView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowVideoLayout).WithConversion(visibilityConverter);
            // The legal text and the accept button share ShowVideoLegalText, so they appear and
            // disappear together.
            bindingSet.Bind(legalTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowVideoLegalText).WithConversion(visibilityConverter);
            bindingSet.Bind(acceptButton).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowVideoLegalText).WithConversion(visibilityConverter);
            bindingSet.Bind(videoLoadingTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowVideoLoadingText).WithConversion(visibilityConverter);
            bindingSet.Bind(downloadingVideoTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowVideoDownloadProgress).WithConversion(visibilityConverter);
            // The progress text is bound as given, with no converter.
            bindingSet.Bind(downloadingVideoTextView).For(x => x.Text).To<PreparingWorkoutViewModel>(vm => vm.VideoDownloadProgress);
            bindingSet.Bind(nonVideoView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowNonVideoLayout).WithConversion(visibilityConverter);
            bindingSet.Bind(cancelView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowCancellingLayout).WithConversion(visibilityConverter);
            // Both press-start captions follow the same flag.
            bindingSet.Bind(startConsoleTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowPressStartButton).WithConversion(visibilityConverter);
            bindingSet.Bind(startConsolePreparingTextView).For(x => x.Visibility).To<PreparingWorkoutViewModel>(vm => vm.ShowPressStartButton).WithConversion(visibilityConverter);
            // None of the bindings above take effect until Apply runs.
            bindingSet.Apply();

            // Drops any earlier subscriptions before they are replaced, so a repeated SetupView
            // does not leave two handlers active.
            onBackgrounded?.Dispose();
            onForegrounded?.Dispose();

            // Relies on the running Application being MainApplication; the cast throws otherwise.
            var backgroundHandler = ((MainApplication)Application).BackgroundHandler;


            onBackgrounded = backgroundHandler
                .WhenAppEnteredBackground
                .SubscribeWithErrorLogging(_ =>
                {
                    ViewModel.OnAppBackground();
                });

            onForegrounded = backgroundHandler
                .WhenAppEnteredForeground
                .SubscribeAsyncWithErrorLogging(OnAppForegrounded);
        }

        void SetUpActivityLifetimeFocusService()
        {
            // The out variable shadows the field, hence the explicit this. when storing it.
            if (Mvx.TryResolve(out IAndroidActivityLifetimeFocusService activityLifetimeFocusService))
            {
                this.activityLifetimeFocusService = activityLifetimeFocusService;
                this.activityLifetimeFocusService.SetFocusForActivityIfLost(this);
            }
        }

        async Task OnAppForegrounded(object _)
        {
            // A true result means the workout should already have ended, so the activity closes
            // instead of resuming preparation.
            var shouldWorkoutAlreadyEnded = await ViewModel.OnAppForegrounded().ConfigureAwait(false);
            
            if (shouldWorkoutAlreadyEnded)
            {
                Finish();
            }
        }

        /// <summary>
        /// System back does nothing unless the view model shows the back button; base.OnBackPressed
        /// is never called, so back only works through GoBack.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel.ShowBackButton)
            {
                ViewModel.GoBack.SafeExecute();
            }
        }

        /// <summary>
        /// Messages from the view model appear as a long toast on this activity.
        /// </summary>
        public override void ShowMessage(string message)
        {
            Toast
                .MakeText(this, message, ToastLength.Long)
                .Show();
        }

        /// <summary>
        /// Subscriptions and the focus service are released before the base cleanup, so no
        /// background or foreground callback reaches the view model during teardown. After that the
        /// views are disposed.
        /// </summary>
        protected override void CleanUp()
        {
            onBackgrounded?.Dispose();
            onBackgrounded = null;

            onForegrounded?.Dispose();
            onForegrounded = null;

            activityLifetimeFocusService?.Dispose();
            activityLifetimeFocusService = null;
            
            base.CleanUp();

            // Each field takes the value DisposeSafe returns, so the view references are replaced
            // once disposed.
            legalView = legalView.DisposeSafe();
            legalTextView = legalTextView.DisposeSafe();
            videoLoadingTextView = videoLoadingTextView.DisposeSafe();
            downloadingVideoTextView = downloadingVideoTextView.DisposeSafe();
            cancelView = cancelView.DisposeSafe();
            acceptButton = acceptButton.DisposeSafe();
            nonVideoView = nonVideoView.DisposeSafe();

            // The drawable is cleared before the image view is disposed, so the view no longer
            // holds the background image.
            backgroundImageView.SetImageDrawable(default(Drawable));
            backgroundImageView = backgroundImageView.DisposeSafe();
            startConsoleTextView = startConsoleTextView.DisposeSafe();
            startConsolePreparingTextView = startConsolePreparingTextView.DisposeSafe();
            preparingPrepTextView = preparingPrepTextView.DisposeSafe();
            preparingExitTextView = preparingExitTextView.DisposeSafe();
            preparingCancelPrepTextView = preparingCancelPrepTextView.DisposeSafe();
        }

        public override void Finish()
        {
            // When the cancelling layout is showing and this activity is the root of its task,
            // with nothing beneath it to return to, the dashboard is opened first. A null view
            // model or value counts as false.
            if ((ViewModel?.ShowCancellingLayout?.Value ?? false) && IsTaskRoot)
            {
                ViewModel.NavigateToDashboardViewModel();
            }

            base.Finish();
        }
    }
}
