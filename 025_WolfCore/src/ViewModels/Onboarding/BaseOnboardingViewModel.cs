/*
 * Shared base for the onboarding web-view screens. It builds each page address from a base address
 * read from a feature flag plus a page name. It assembles the configuration dictionary the web
 * page needs and sends it through the JavaScript bridge once the page finishes loading. Other
 * screens call the static GetWebViewConfigs to preload onboarding pages with the same values.
 * Subclasses set webviewPath or override Url, and call ShowBleScanningView, which scans for the
 * console and then moves on to firmware update, the dashboard or the pre-video screen, depending
 * on premium status and the automatic-update setting.
 */
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.WebView;
using Wolf.Core.Source.Services.Webview;
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using fenreVio.Api;
using fenreVio.Logger;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.Util.WolfEnvironments;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.Resources;
using Shire.Core.Services;
using Wolf.Core.Services.GeoLocation;
using Wolf.Core.NavObjects;
using Wolf.Core.ViewModels.Onboarding.FirmwareUpdate;
using Wolf.Core.ViewModels.Onboarding.Wifi;
using Shire.Core.Services.Login;
using Wolf.Core.ViewModels.Settings;
using Shire.Core.Services.Facebook;
using Shire.Core.ShireMvx;
using Wolf.Core.Services.InAppPurchase;
using Wolf.Core.Analytics;

namespace Wolf.Core.ViewModels.Onboarding
{
	public class BaseOnboardingViewModel : BaseWebViewViewModel
	{
		protected const string Tag = "Onboarding";

		/// <summary>
		/// Pushes true just before the BLE scanning dialog opens; outside code sees it only as the
		/// read-only WhenShowingBleDialog observable.
		/// </summary>
		protected Subject<bool> WhenShowingBleDialogSubj {get;} = new Subject<bool>();

		public static string BaseUrl 
		{
			get 
			{ 
				// Asked of the feature flag manager on every read rather than stored here, so
				// every Url built uses the flag's current value.
				return Mvx.Resolve<IFeatureFlagManager> ().GetString (FeatureFlags.OnBoardingBaseUrl);
			}
		}

		public override string LogTag
		{
			get
			{
				return Tag;
			}
		}

		protected IFenrevioApiService ApiService { get; }
		protected IWolfAnalytics Analytics { get; }

		/// <summary>
		/// When showing the bluetooth device selection dialog, notify and run action to dismiss the dialog
		/// </summary>
		public IObservable<bool> WhenShowingBleDialog
		{
			get
			{
				return WhenShowingBleDialogSubj;
			}
		}

		public override bool DisableWebViewScrollingExceptWhenKeyboardIsShowing 
		{
			get
			{
				return true;
			}
		}

		protected override bool OverrideNoInternetDisplayTablets 
		{
			get
			{
				return true;
			}
		}


		protected override string Url
		{
			get
			{
				// webviewPath is set by subclasses and is not URL-encoded. For example, the path
				// "create-account-login-info" gives BaseUrl + "?page=create-account-login-info".
				return BaseUrl + "?page=" + webviewPath;
			}
		}

		/// <summary>
		/// Gets the configuration info that the server side wolf web flow needs to make API calls and show content out of box
		/// </summary>
		/// <returns>The WebView configurations.</returns>
		public static IDictionary<string, string> GetWebViewConfigs()
		{
			// Stays empty when the API service can't be resolved; callers still merge it or pass
			// it on.
			IDictionary<string, string> configs = new Dictionary<string, string>();

			IFenrevioApiService apiService;
			if (Mvx.TryResolve(out apiService))
			{
				var environment = apiService.Environment as IWolfEnvironment;

				// This entry holds the name of the JavaScript function to call, not a config
				// value; WebViewFinishedNavigating removes it and calls that function with the
				// remaining entries.
				configs[JavascriptBridge.MethodToSetConfigs] = "SetInitialConfigValues";
				configs["clientId"] = environment.OnboardingClientId;
				configs["clientSecret"] = environment.OnboardingClientSecret;
				configs["appName"] = "wolf";

				ILocalSettings localSettings;
				// If local settings can't be resolved, no baseUrl key is set at all.
				if (Mvx.TryResolve<ILocalSettings>(out localSettings))
				{
					// Debug mode switches to the debug endpoint and also adds moesifAppId, which
					// the release branch leaves out.
					if (localSettings.InDebugMode)
					{
						configs["baseUrl"] = environment.DebugEndpoint;
                    	configs["moesifAppId"] = environment.MoesifApplicationId;
					}
					else
					{
						configs["baseUrl"] = environment.Endpoint;
					}
				}

				IFacebookIdService fbIdService;
				if (Mvx.TryResolve<IFacebookIdService>(out fbIdService))
				{
					configs["facebookAppId"] = fbIdService.FacebookAppId;
				}

				// tablet stays when platform information can't be resolved; only a resolved device
				// that reports it is not a tablet switches to phone.
				configs["mediaType"] = AppStrings.tablet; //we fetch the tablet size media by default, even if the user is using a phone
				IPlatformInformation platformInformation;
				if (Mvx.TryResolve(out platformInformation))
				{
					if (platformInformation.IsTablet == false)
					{
						configs["mediaType"] = AppStrings.phone;
					}
				}
			}
			else
			{
				Log.Error(Tag, "Failed to resolve apiService in OnboardingViewModel constructor.");
			}

			return configs;
		}

		/// <summary>
		/// The onboarding configs on top of the base configs the web-view config service gives every page.
		/// </summary>
		public static async Task<IDictionary<string, string>> GetWebViewConfigs(IWebViewConfigService webViewConfigService)
		{
			// The onboarding values are copied over the base configs, so on a shared key the
			// onboarding value wins.
			IDictionary<string, string> configs = await webViewConfigService.GetBaseConfigsExcluding();
			foreach (var config in GetWebViewConfigs())
			{
				configs[config.Key] = config.Value;
			}
			return configs;
		}

		public BaseOnboardingViewModel (
		ILocalSettings localSettings, 
		IFeatureFlagManager featureFlagManager,
		IFenrevioApiService apiService): base(localSettings, featureFlagManager)
		{
			ApiService = apiService;
		}

		public BaseOnboardingViewModel (
		ILocalSettings localSettings,
		IFeatureFlagManager featureFlagManager,
		IFenrevioApiService apiService,
		IDashboardWebviewCalls dashboardWebviewCalls,
		IFailedUploadMonitor failedUploadMonitor,
		IWebViewUrlParameterService webViewUrlParameterService,
		IWebviewSettings webviewSettings): this(localSettings, featureFlagManager, apiService)
		{
		}

		/// <summary>
		/// The configs this screen's page gets: the onboarding configs, with what a subclass adds.
		/// </summary>
		public virtual Task<IDictionary<string, string>> GetConfigs()
		{
			// The base version only wraps the synchronous static configs in a completed task.
			return Task.FromResult(GetWebViewConfigs());
		}

		/// <summary>
		/// The page's initialization carries this screen's configs.
		/// </summary>
		public override Task<IDictionary<string, string>> GetAdditionalConfig()
		{
			return GetConfigs();
		}

		/// <summary>
		/// Static configs are copied first and additionalConfigs second, so on a duplicate key the
		/// additional value is the one sent.
		/// </summary>
		public override void WebViewFinishedNavigating(IDictionary<string,string> additionalConfigs = null)
		{
			var configurationsToSet = new Dictionary<string,string>();

			var configs = GetWebViewConfigs();
			if(configs != null)
			{
				foreach (var config in configs)
				{
					configurationsToSet[config.Key] = config.Value;
				}
			}

			if(additionalConfigs != null)
			{
				foreach (var config in additionalConfigs)
				{
					configurationsToSet[config.Key] = config.Value;
				}
			}

			string configsMethod;
			// With no method name, for example when the API service wasn't resolved and the
			// configs came back empty, nothing is sent to the page; the case is only traced.
			if(configurationsToSet.TryGetValue(JavascriptBridge.MethodToSetConfigs, out configsMethod))
			{
				//we delete the config key because we dont want is to include it as a config value
				configurationsToSet.Remove(JavascriptBridge.MethodToSetConfigs);
				Bridge.Call(configsMethod, configurationsToSet);
			}
			else
			{
				Log.Trace("WebView", "WebViewFinishedNavigating with invalid method name");
			}
		}


		protected void ShowBleScanningView ()
		{
			// Premium is read once, before the dialog opens; a missing user counts as not premium.
			// Both completion paths use this captured value.
			var isPremium = ApiService.CurrentlyAuthenticatedUser?.Premium ?? false;
			WhenShowingBleDialogSubj.OnNext (true);
			ShowBleScanningDialog (
				canClose: false,
				isOnBoarding: true,
				onFinished: () => NavigateAfterScan (isPremium),
				onClose: null,
				onFinishedUpdateAvailable: () => {
					// When an update is available, the firmware update screen opens only if
					// automatic updates are enabled; otherwise the flow continues as if there were
					// no update.
					if (localSettings.ShowAutomaticUpdate)
					{
						ShowViewModel<OnboardingFirmwareUpdateViewModel> ();
					} else {
						NavigateAfterScan (isPremium);
					}
				}
			);
		}

		protected void NavigateAfterScan(bool isPremium)
		{
			// The dashboard web view is preloaded on both branches, including the non-premium one
			// that goes to the pre-video screen first.
			DashboardViewModel.PreloadWebview(ApiService, localSettings, IsTablet);
			if (isPremium)
			{
				NavigateToDashboardViewModel ();
			} else {
				ShowViewModel<OnboardingPreVideoViewModel> ();
			}
		}

		/// <summary>
		/// Navigation parameters shared by the onboarding screens. Email and IsActivationFlow are
		/// handed on from the pre-video screen to the video screen and then to the wall screen; the
		/// login screen reads HasFreeTrial.
		/// </summary>
		public class NavObject : BaseWebViewViewModel.NavObject
		{
			public string Email { get;set; }
			public bool HasFreeTrial { get; set; }
			public bool IsActivationFlow { get; set; }
		}
	}
}
