/*
 * Hosts a web view supplied by the view model inside this activity's main layout and binds toolbar
 * visibility, scrolling, the load-error view and the loading indicator to that view model.
 * OnCreate subscribes to the view model's native dialog requests, SetupView finds MainLayout and
 * binds the static views, and OnResume calls SetupWebView when the view model's holder has no web
 * view yet. SetupWebView moves the web view into MainLayout, colours the background from the
 * theme, warns about an old engine, loads the URL and listens for refresh requests. SetupWebView
 * calls MainLayout.AddView, so MainLayout must already have been found. CleanUp detaches the web
 * view and drops every subscription.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.Browser.CustomTabs;
using fenreVio.Extensions;
using fenreVio.Logger;
using Java.Lang;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Android.Controls.WebViews;
using Shire.Android.Converters;
using Wolf.Android.Services.Theme;
using Wolf.Core.Resources;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.WebView;
using Shire.Core.WebView;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using System.Reactive.Linq;

#pragma warning disable CS0618

namespace Wolf.Android.Views
{
    public abstract class BaseWebViewView<TViewModel> : BaseActivity<TViewModel>
        where TViewModel : BaseWebViewViewModel
    {
        /// <summary>
        /// Assigned by SetupWebView from the view model, and detached and cleared in CleanUp.
        /// </summary>
        protected ShireWebView WebView;

        private FenrevioTextView tryAgainBtn;
        private FenrevioTextView whoopsViewError;
        private RelativeLayout whoopsView;
        /// <summary>
        /// Shared converter for the toolbar and the error view; MainLayout uses a separate instance
        /// constructed with true instead.
        /// </summary>
        private readonly VisibilityGoneValueConverter visibilityGoneValueConverter = new VisibilityGoneValueConverter(false);

        private CustomTabsIntent.Builder customTabsIntentBuilder;
        private CustomTabsIntent customTabsIntent;

        /// <summary>
        /// The single live subscription to the view model's refresh stream, replaced on each
        /// SetupWebView call and disposed in CleanUp.
        /// </summary>
        private IDisposable refreshWebview;

        /// <summary>
        /// Chooses between the overlay and the standard loading background colour attributes in
        /// SetupWebView.
        /// </summary>
        protected virtual bool IsOverlay => true;
        protected virtual bool ShouldIgnoreLoadStateWhenBuildingBridge => false;
        public ViewGroup MainLayout { get; set; }

        private bool _isWebViewScrollingEnabled;

        /// <summary>
        /// Bound from the view model in SetupView; when WebView is still null the value is only
        /// stored.
        /// </summary>
        public bool IsWebViewScrollingEnabled
        {
            get => _isWebViewScrollingEnabled;
            set
            {
                _isWebViewScrollingEnabled = value;

                WebView?.SetScrollEnabled(_isWebViewScrollingEnabled);
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Removing the handler before adding it keeps a single subscription if OnCreate runs
            // again against the same view model.
            ViewModel.OpenNativeDialog -= HandleOpenNativeDialog;
            ViewModel.OpenNativeDialog += HandleOpenNativeDialog;
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The setup runs only while the view model's holder has no web view; with a null
            // holder the null-conditional also leads to setup.
            if (ViewModel.WebviewHolder?.WebView == null)
                SetupWebView(false);
        }

        protected override void SetupView()
        {
            base.SetupView();

            // Without a layout id MainLayout stays null, so the error-view binding below is
            // skipped.
            if (MainLayoutId.HasValue)
            {
                MainLayout = FindViewById<ViewGroup>(MainLayoutId.Value);
            }

            MvxFluentBindingDescriptionSet<BaseWebViewView<TViewModel>, BaseWebViewViewModel> bindingSet =
                this.CreateBindingSet<BaseWebViewView<TViewModel>, BaseWebViewViewModel>();
            bindingSet
                .Bind(Toolbar)
                .For("Visibility")
                .To(vm => vm.IsTopBarVisible)
                .WithConversion(visibilityGoneValueConverter);

            bindingSet
                .Bind()
                .For(v => v.IsWebViewScrollingEnabled)
                .To(vm => vm.IsWebViewScrollingEnabled);

            // Adds its bindings to this same set, so it must run before Apply; it returns false
            // when the layout lacks any of the error views.
            var hasWhoopsView = this.InitializeWhoopsView(bindingSet, visibilityGoneValueConverter);

            if (hasWhoopsView && MainLayout != null)
            {
                // MainLayout binds the same WebviewLoadErrored flag as the error view, but through
                // a converter built with true rather than the shared false one, so the two are
                // driven in opposite ways.
                bindingSet
                .Bind(MainLayout)
                .For("Visibility")
                .To(vm => vm.WebviewLoadErrored)
                .WithConversion(new VisibilityGoneValueConverter(true));
            }

            bindingSet.Apply();
        }

        protected override void CleanUp()
        {
            // Must run before WebView is cleared, because DetachWebView returns immediately when
            // WebView is null.
            DetachWebView();


            WebView = null;

            whoopsViewError?.Dispose();
            whoopsViewError = null;

            whoopsView?.Dispose();
            whoopsView = null;

            tryAgainBtn?.Dispose();
            tryAgainBtn = null;

            customTabsIntentBuilder?.Dispose();
            customTabsIntentBuilder = null;

            customTabsIntent?.Dispose();
            customTabsIntent = null;

            refreshWebview?.Dispose();
            refreshWebview = null;

            // Guards against CleanUp running after the view model is gone.
            if(ViewModel != null)
            {
                ViewModel.OpenNativeDialog -= HandleOpenNativeDialog;
            }
            base.CleanUp();
        }

        protected virtual ShireWebView SetupWebView(bool requiresRefresh = false)
        {
            // The view model owns the web view instance; this activity only places it and
            // configures it.
            WebView = ViewModel.GetWebview() as ShireWebView;

            // A TextZoom of 100 percent keeps page text at its own size regardless of the system
            // font scale.
            WebView.Settings.TextZoom = 100;
            WebView.Settings.SetSupportZoom(false);

            // Removing first keeps one handler when SetupWebView runs repeatedly on the same web
            // view.
            WebView.OnOverScrolledEvent -= HandleWebViewOverScrollEvent;
            WebView.OnOverScrolledEvent += HandleWebViewOverScrollEvent;
            WebView.EnableChromeDebugging(ViewModel.EnableChromeDebugging);


            // An Android view can have only one parent, so a web view still attached to an earlier
            // layout must be removed before AddView.
            if (WebView.Parent is ViewGroup viewGroup)
            {
                viewGroup.RemoveView(WebView);
            }
            MainLayout.AddView(WebView, new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            // Without a theme service no background colour is applied at all.
            if (Mvx.TryResolve(out IAndroidThemeService androidThemeService))
            {
                int? themeStyle = androidThemeService.GetStyleForActivity(this);
                // A missing activity style falls back to -1 as the theme resource id.
                ContextThemeWrapper localWrapper = new ContextThemeWrapper(BaseContext, themeStyle ?? -1);

                var themedAttrs = localWrapper.ObtainStyledAttributes(Resource.Styleable.WebViewLoading);
                // The -1 is the fallback colour returned when the theme does not define the
                // attribute.
                Color color = IsOverlay ? themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Overlay_BackgroundColor, -1)
                    : themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Standard_BackgroundColor, -1);

                // Onboarding personalization screens, unless IsStrengthMirror is set, use the
                // onboarding colour in overlay mode.
                if (ViewModel is OnboardingPersonalizationViewModel && !ViewModel.IsStrengthMirror)
                {
                    color = IsOverlay ? themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Onboarding_BackgroundColor, -1)
                        : themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Standard_BackgroundColor, -1);
                }    

                // The URL checks run after the earlier choices, so a help or terms URL overrides
                // them with the FAQ colour.
                if(ViewModel is CloseableWebViewViewModel){
                    var fm = Mvx.Resolve<IFeatureFlagManager>();

                    if ((ViewModel as CloseableWebViewViewModel)?.WebviewUrl.Value?.Contains(fm.GetString(FeatureFlags.WolfHelpWebViewUrl)) == true)
                    {
                        color = themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Faqs_BackgroundColor, -1);
                    }
                    if ((ViewModel as CloseableWebViewViewModel)?.WebviewUrl.Value?.Contains(fm.GetString(FeatureFlags.WolfTermsOfMembershipWebViewUrl)) == true)
                    {
                        color = themedAttrs.GetColor(Resource.Styleable.WebViewLoading_Faqs_BackgroundColor, -1);
                    }
                }

                MainLayout.SetBackgroundColor(color);
                WebView.SetBackgroundColor(color);
                // Recycled only after all colours are read, because the typed array cannot be used
                // afterwards.
                themedAttrs?.Recycle();
            }

            CheckAndAlertWebViewVersion();
            // && binds tighter than ||, so a load happens when requiresRefresh is true, or when
            // there is no inline HTML and the current URL differs from WebviewUrl; with HTML
            // present and requiresRefresh false nothing is loaded here.
            if (ViewModel.WebviewHtml.IsNullOrWhiteSpace() && WebView.Url != ViewModel.WebviewUrl.Value || requiresRefresh)
            {
                WebView.LoadUrl(ViewModel.GetUrlForViewSetup());
            }

            // Each call disposes the previous subscription before subscribing again, so only one
            // is active and it is disposed in CleanUp.
            refreshWebview?.Dispose();
            // ReloadWebView ignores the pushed bool and always reloads the current page.
            refreshWebview = ViewModel.WhenRefreshWebview.Subscribe(ReloadWebView);

            // A separate binding set is needed because WebView only exists once this method has
            // run.
            var b = this.CreateBindingSet<BaseWebViewView<TViewModel>, BaseWebViewViewModel>();
            b.Bind(WebView).For(w => w.ShowLoadingIndicator).To(vm => vm.IsLoading);
            b.Apply();

            return WebView;
        }

        /// <summary>
        /// Empty hook that subclasses override to react to over-scrolling.
        /// </summary>
        protected virtual void HandleWebViewOverScrollEvent(object sender, ShireWebView.OnOverScrolledEventArgs e)
        {

        }

        /// <summary>
        /// Unhooks the web view from this activity and disposes it only when no holder store keeps
        /// it.
        /// </summary>
        protected void DetachWebView()
        {
            if (WebView == null)
            {
                return;
            }

            try
            {

                if (MainLayout != null)
                {
                    if (WebView?.Parent == MainLayout)
                    {
                        MainLayout.RemoveView(WebView);
                    }
                }

                WebView.OnOverScrolledEvent -= HandleWebViewOverScrollEvent;

                // A web view still held in the factory's store is left undisposed; without a
                // resolvable factory nothing is disposed.
                if (Mvx.TryResolve<IWebviewHolderFactory>(out var factory))
                {
                    bool existsInStore = factory.WebviewHolderStore.Contains(WebView);
                        
                    if (!existsInStore)
                    {
                        WebView.Dispose();
                    }
                    

                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged with the stack trace and swallowed, so CleanUp continues.
                Log.Warn("WebView", "Could not detach a WebView from MainToolbar - " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Looks up the three error views and binds the retry button and error visibility; returns
        /// false and binds nothing when any view is missing.
        /// </summary>
        bool InitializeWhoopsView(MvxFluentBindingDescriptionSet<BaseWebViewView<TViewModel>, BaseWebViewViewModel> bindingSet, VisibilityGoneValueConverter visibilityGone)
        {
            whoopsView = FindViewById<RelativeLayout>(Resource.Id.viewFrameLayoutWhoopsView);
            whoopsViewError = FindViewById<FenrevioTextView>(Resource.Id.viewWhoopsTextView);
            tryAgainBtn = FindViewById<FenrevioTextView>(Resource.Id.viewWhoopsBtn);
            if (whoopsViewError == null || tryAgainBtn == null || whoopsView == null)
                return false;

            whoopsViewError.Text = AppStrings.whoops_view_error;
            tryAgainBtn.Text = AppStrings.whoops_view_try_again;

            bindingSet
                .Bind(tryAgainBtn)
                .For(MvxBindingHelpers.ClickEvent(tryAgainBtn))
                .To(vm => vm.TryAgainClicked);
            bindingSet
                .Bind(whoopsView)
                .For("Visibility")
                .To(vm => vm.WebviewLoadErrored)
                .WithConversion(visibilityGone);

            return true;
        }

        /// <summary>
        /// Warns once per setup when the web view engine's Chrome major version is below a
        /// feature-flag minimum.
        /// </summary>
        private void CheckAndAlertWebViewVersion()
        {
            // The check is skipped when either service cannot be resolved, on built-in devices, or
            // after the user ticked the opt-out box.
            if (!Mvx.TryResolve(out IDeviceInformation deviceInformation) ||
                !Mvx.TryResolve(out IWebviewSettings webviewSettings))
            {
                return;
            }

            if (deviceInformation.IsBuiltIn)
            {
                return;
            }

            if (webviewSettings.IgnoreOutdatedWebviewEngine)
            {
                return;
            }

            var userAgentString = WebView?.Settings?.UserAgentString;

            // Captures the major version after "Chrome/", for example "Chrome/96.0.4664" gives
            // "96".
            var regex = new Regex(@"(?:Chrome\/)(\d+)", RegexOptions.Multiline);
            var match = regex.Match(userAgentString);

            // When the agent string has no Chrome token the group value is empty, TryParse fails
            // and only a warning is logged.
            if (match.Groups.Count != 2 || !int.TryParse(match.Groups[1].Value, out var version))
            {
                Log.Warn("WebView", "Could not extract Chrome version for agent string : " + userAgentString);
                return;
            }

            if (Mvx.TryResolve(out IFeatureFlagManager featureFlags))
            {
                int minimumSupportedVersion =
                    featureFlags.GetInt(FeatureFlags
                        .MinAndroidWebViewEngineVersion); //Since FF requirement is not critical, not including validation prior to this

                Log.Trace("WebView",
                    $"Minimum supported webview engine version: {minimumSupportedVersion}, current version: {version}");

                // With a minimum of 100, version 96 shows the dialog while version 100 returns
                // here.
                if (version >= minimumSupportedVersion)
                {
                    return;
                }

                // Ticking or unticking this box writes IgnoreOutdatedWebviewEngine through
                // DontShowAgainChanged, so the next setup skips or repeats the warning.
                var ddBox = new CheckBox(this);
                ddBox.SetText(AppStrings.dont_show_again, TextView.BufferType.Normal);
                ddBox.CheckedChange += DontShowAgainChanged;

                var builder = new AlertDialog.Builder(this);

                // The positive button has no handler, so it only closes the dialog.
                var dialog = builder
                    .SetMessage(AppStrings.outdated_webview_message)
                    .SetView(ddBox)
                    .SetPositiveButton(AppStrings.ok.ToUpperInvariant(), (EventHandler<DialogClickEventArgs>)null)
                    .Create();

                dialog.Show();
                // Read after Show, when the checkbox has been laid into the dialog; if the
                // parameters are not margin parameters the margins stay unchanged.
                var layoutParams = ddBox?.LayoutParameters as ViewGroup.MarginLayoutParams;
                if (layoutParams != null)
                {
                    // A missing Resources object gives a zero margin.
                    var margin = this.Resources?.GetDimensionPixelSize(Resource.Dimension.layout_standard_margin) ?? 0;

                    layoutParams.TopMargin = margin;
                    layoutParams.MarginStart = margin;
                    layoutParams.MarginEnd = margin;

                    ddBox.LayoutParameters = layoutParams;
                }
            }
            else
            {
                Log.Warn("WebView", "Could not resolve minimum webview engine version feature flag");
            }
        }

        private void DontShowAgainChanged(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (Mvx.TryResolve(out IWebviewSettings webviewSettings))
            {
                // Stores the checkbox state at once, so unticking it again re-enables the warning.
                webviewSettings.IgnoreOutdatedWebviewEngine = e.IsChecked;
            }
        }
        
        /// <summary>
        /// Builds an Android alert from the view model's request and reports the chosen button back
        /// through NativeDialogResponse.
        /// </summary>
        private void HandleOpenNativeDialog(object sender, OpenNativeDialogEventArgs args)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetCancelable(args.Cancelable);
            builder.SetMessage(args.Message);

            EditText editText = null;
            // The input field exists only on request, and only the first button returns its text.
            if (args.ShowDialogInput)
            {
                editText = new EditText(this);
                editText.Hint = args.InputPlaceholder;
                builder.SetView(editText);
            }

            builder.SetTitle(args.Title);

            // One response object is shared by all buttons; only one of them runs per dialog.
            var response = new OpenNativeDialogResponse();

            // Actions map by index: 0 to the positive, 1 to the negative and 2 to the neutral
            // button; any further actions are ignored.
            for (int i = 0; i < args.Actions.Length; i++)
            {
                // A fresh local per iteration, so each button's lambda captures its own action
                // text rather than the loop index.
                var currentAction = args.Actions[i];
                switch (i)
                {
                    case 0:
                        builder.SetPositiveButton(currentAction, (a, e) =>
                        {
                            response.Action = currentAction;
                            if (args.ShowDialogInput)
                            {
                                response.SendDialogInput = args.ShowDialogInput;
                                response.TextInput = editText?.Text;
                            }
                            
                            ViewModel.NativeDialogResponse.SafeExecute(response);
                        });
                        break;
                    case 1:
                        builder.SetNegativeButton(currentAction, (d, e) =>
                        {
                            response.Action = currentAction;
                            ViewModel.NativeDialogResponse.SafeExecute(response);
                        });
                        break;
                    case 2:
                        builder.SetNeutralButton(currentAction, (f, e) =>
                        {
                            response.Action = currentAction;
                            ViewModel.NativeDialogResponse.SafeExecute(response);
                        });
                        break;
                    default:
                        break;
                }
            }

            builder.Create().Show();
        }

        /// <summary>
        /// The pushed value is unused; any emission reloads the current page.
        /// </summary>
        private void ReloadWebView(bool refresh)
        {
            WebView.Reload();
        }
    }
}
