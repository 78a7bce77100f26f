/*
 * Abstract base for onboarding web pages that adds a demo-mode button over the web view. The
 * button shows only if the view model allows it. It fades in when an overscroll stops at the
 * bottom edge and fades out on any other overscroll. It stays unclickable until the fade-in has
 * finished, so a half-visible button can't be tapped.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;


using Shire.Android.Controls.WebViews;

using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    [Activity(Theme = "@style/LightNoActionBarTheme",
            ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = NO_CONFIG_CHANGES)]
    public abstract class OnboardingWebView<T> : OnboardingAuthView<T>
        where T : OnboardingWebViewModel
    {
        protected override int LayoutResId => Resource.Layout.activity_onboarding_webview;

        private Button enableDemoButton;

        /// <summary>
        /// Backing field; the property setter animates the button only when the value actually
        /// changes.
        /// </summary>
        private bool _demoModeButtonVisible;

        private bool DemoModeButtonVisible
        {
            get
            {
                return _demoModeButtonVisible;
            }

            set
            {
                if(value == _demoModeButtonVisible)
                    return;

                _demoModeButtonVisible = value;
                FadeDemoButton(_demoModeButtonVisible);
            }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AssistActivity = AndroidBug5497WorkaroundForXamarinAndroid.AssistActivity(this, ViewModel, true, 0);
            // Relies on SetupView having found enableDemoButton during base.OnCreate; when the
            // view model disallows demo entry the button takes no space.
            enableDemoButton.Visibility = (ViewModel as OnboardingWebViewModel)?.ShouldShowDemoModeEntryButton == true ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void SetupView()
        {
            base.SetupView();
            enableDemoButton = FindViewById<Button>(Resource.Id.activity_onboarding_webview_enable_demo_button);
            enableDemoButton.Click += EnableDemoButtonClicked;
            enableDemoButton.Text = AppStrings.strength_mirror_demo_mode_enable;

            // Starts disabled; FadeDemoButton enables it only after a complete fade-in.
            EnableDemoButton(false);
        }

        private void FadeDemoButton(bool isVisible)
        {
            // The animations touch the button, so they are posted to the UI thread.
            RunOnUiThread(() =>
            {
                if (isVisible)
                {
                    // A 500 ms fade to full opacity; the button becomes clickable only in the end
                    // action.
                    enableDemoButton.Animate().Alpha(1f).SetDuration(500).WithEndAction(new Shire.Android.Util.AndroidRunnable(() =>
                    {
                        EnableDemoButton(true);
                    })).Start();
                }
                else
                {
                    // Disabled at once, then faded out over 100 ms, so no tap lands during the
                    // fade.
                    EnableDemoButton(false);
                    enableDemoButton.Animate()
                    .Alpha(0f)
                    .SetDuration(100)
                    .Start();
                }
            });
        }

        private void EnableDemoButtonClicked(object sender, System.EventArgs e)
        {
            ViewModel.DoEnableDemoMode.Execute(null);
        }

        protected override void HandleWebViewOverScrollEvent(object sender, ShireWebView.OnOverScrolledEventArgs e)
        {
            base.HandleWebViewOverScrollEvent(sender, e);

            if((ViewModel as OnboardingWebViewModel)?.ShouldShowDemoModeEntryButton == true)
            {
                // ClampedY with ScrollY above zero means the page hit its bottom edge. For
                // example, ScrollY 0 at the top gives false and hides the button.
                DemoModeButtonVisible = e.ClampedY && e.ScrollY > 0;
            }
        }

        private void EnableDemoButton(bool enabled)
        {
            enableDemoButton.Clickable = enabled;
            enableDemoButton.Enabled = enabled;
        }

        protected override void CleanUp()
        {
            base.CleanUp();

            // Guards against CleanUp running before SetupView assigned the button.
            if(enableDemoButton != null)
                enableDemoButton.Click -= EnableDemoButtonClicked;
        }
    }
}
