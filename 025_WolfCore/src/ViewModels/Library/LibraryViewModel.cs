/*
 * Runs the workout library screen in two forms. On tablets, Init builds native category previews
 * from the console workout groups held by the data fetcher. The screen also drives a web page,
 * whose URL comes from a feature flag, through a JavaScript bridge. OnViewShown either falls back
 * to the dashboard when the tablet load found no workouts, or preloads the page, registers the
 * start button and asks the page to refresh favorites. After the page's first navigation, the
 * setup function is called with the login and device configs; the page reports a picked workout
 * through the exposed WorkoutSelected callback, which opens the pre-workout screen at most once
 * per showing.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using Newtonsoft.Json;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Util.Units;
using Shire.Core.Wifi;
using Wolf.Core.Analytics;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.PreWorkout;
using System.Threading.Tasks;
using System.Linq;
using Shire.Core.WebView;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;

namespace Wolf.Core.ViewModels.Library
{
	public class LibraryViewModel : MainToolbarViewModel, IWebViewDelegate, IWebViewNavigationDelegate
	{
		const string Tag = "Library";
		const string BuiltInWorkoutCacheKey = "BuiltInWorkouts";
		/// <summary>
		/// Used only together with IsBuiltIn: a built-in 21.5-inch display gets 8 workouts per
		/// category, while a 15.6-inch one or any non-built-in device gets 5.
		/// </summary>
		const double LargeDisplayInches = 20;
		const int LargeBuiltInWorkoutsPerCategory = 8;
		const int DefaultWorkoutsPerCategory = 5;

		ConsoleWorkouts consoleWorkouts = null;

		readonly IPreferenceResolver preferences;
		readonly IDataFetcher dataFetcher;
		readonly IPlatformInformation platformInformation;

		protected override string Url => FeatureFlagManager.GetString(FeatureFlags.LIBRARY_WEBVIEW);
		const string WebViewSetupFunc = @"InitializeApp";
		/// <summary>
		/// Evaluates to 14400 and is passed as the time-to-live when the page is preloaded.
		/// </summary>
		const int LibraryWebviewTTL = 4 * 60 * 60;
		public override string LogTag => Tag;

		public LibraryViewModel(
			ILocalSettings localSettings,
			IFenrevioApiService fenrevioApi,
			IWifiIconService iconService,
			IPreferenceResolver preferences,
			IDataFetcher dataFetcher,
			IPlatformInformation platformInformation,
			IFeatureFlagManager featureFlagManager, IBleConsoleService bleConsoleService = null) : base(localSettings, featureFlagManager, ToolbarMode.Library, fenrevioApi, iconService, bleConsoleService)
		{
			this.preferences = preferences;
			this.dataFetcher = dataFetcher;
			this.platformInformation = platformInformation;
		}

		public string Title { get; set; } = "Workout Library";

		/// <summary>The tablet library fades in and out only when set (the phone's always does).</summary>
		public bool ShowHideAnimationEnabled { get; set; }

		int workoutsPerCategory = DefaultWorkoutsPerCategory;

		/// <summary>
		/// Starts true so non-tablet devices never take the error path in OnViewShown; only Init
		/// clears it, when the fetcher has no console workouts.
		/// </summary>
		bool hasWorkouts = true;

		/// <summary>
		/// Does nothing off tablets. A group whose fetch throws is logged and skipped, so the other
		/// groups still appear. The metric flag and estimator are read once and shared by every
		/// category. Loading is cleared before Categories is published.
		/// </summary>
		public async Task Init()
		{
			if (IsTablet)
			{
				Loading.Value = true;

				if (localSettings.IsBuiltIn && platformInformation.DisplaySizeInches >= LargeDisplayInches)
				{
					workoutsPerCategory = LargeBuiltInWorkoutsPerCategory;
				}
				else
				{
					workoutsPerCategory = DefaultWorkoutsPerCategory;
				}

				consoleWorkouts = dataFetcher.ConsoleWorkouts;

				if (consoleWorkouts == null)
				{
					Log.Error("Api", "Console workouts is empty");
					hasWorkouts = false;
				}
				
				var categories = new List<CategoryPreviewModel>();
				// CountSafe also covers a null group list, so a missing Groups value yields an
				// empty category list rather than an exception.
				if (consoleWorkouts?.Groups?.CountSafe() > 0)
				{
					foreach (var group in consoleWorkouts.Groups)
					{
						try
						{
							// Only the first workoutsPerCategory ids are requested: a group with
							// 12 ids on an 8-per-category display fetches 8.
							var workouts = await Workout.GetWorkouts(fenrevioApi, group.WorkoutIds.Take(workoutsPerCategory).ToList());
							categories.Add(new CategoryPreviewModel(localSettings, workouts, group));
						}
						catch (Exception e)
						{
							Log.Error("Api", "Unable to get workouts", e.GetBaseException());
						}
					}
				}

				var isMetric = await preferences.IsMetric();

				var workoutEstimator = await preferences.GetEstimator();

				foreach (var category in categories)
				{
					await category.LoadWorkoutData(preferences, isMetric, workoutEstimator);
				}

				Loading.Value = false;

				Categories.Value = categories;
			}
		}

		/// <summary>
		/// Disposes each preview and then clears the list; safe to call again because a null list
		/// returns early.
		/// </summary>
		void DisposeCategories ()
		{
			if (Categories.Value == null)
			{
				return;
			}
			foreach (CategoryPreviewModel model in Categories.Value)
			{
				model.Dispose();
			}

			Categories.Value = null;
		}

		public readonly INC<string> FetchWorkoutsError = new NC<string>();
		public readonly INCList<CategoryPreviewModel> Categories = new NCList<CategoryPreviewModel>();
		public readonly INC<bool> Loading = new NC<bool>();

		/// <summary>
		/// Makes the setup call happen once per view model; a failed call sets it back to true so
		/// the next finished navigation retries.
		/// </summary>
		private bool initialLoad = true;

		/// <summary>
		/// Ignores repeat taps from the page until OnViewShown clears it on the next showing.
		/// </summary>
		private bool workoutSelected;

		public override async Task OnViewShown()
		{
			// Reports the error, stops the spinner and leaves for the dashboard without touching
			// the web page.
			if (IsTablet && !hasWorkouts)
			{
				FetchWorkoutsError.Value = AppStrings.library_load_error;
				Loading.Value = false;
				NavigateToDashboardViewModel();
				return;
			}

			PreloadWebview(fenrevioApi, localSettings);

			await base.OnViewShown();

			RegisterForStartButton();

			// The bridge may not exist yet on first showing, in which case the favorites refresh
			// is skipped.
			Bridge?.Call("updateFavorites");

			workoutSelected = false;
		}

		protected override void OnViewHidden()
		{
			base.OnViewHidden();
		}

		protected override void SetupHeaderToolbar()
		{
			HeaderToolbarText.Value = AppStrings.library;
		}

		public override void Dispose()
		{
			DisposeCategories();
			base.Dispose();
		}

		public override void BuildBridge(IJavascriptBridge bridge)
		{
			base.BuildBridge(bridge);
			bridge.Expose(@"WorkoutSelected", WorkoutSelected);
		}

		private void WorkoutSelected(IDictionary<string, string> workoutDictionary)
		{
			if (workoutSelected)
			{
				return;
			}
			
			workoutSelected = true;
			// The page must send a "workoutId" entry; its value is handed straight to the
			// pre-workout screen with Library as the source.
			var workoutId = workoutDictionary[@"workoutId"];
			Log.Trace("MvxTrace", $"Library WebView triggered workout {workoutId}");
			var nav = new PreWorkoutViewModel.NavObject{WorkoutId = workoutId, WorkoutSource = WorkoutSource.Library};			
			ShowViewModel<PreWorkoutViewModel>(nav);					
		}

		public override void WebViewFinishedNavigating(IDictionary<string, string> additionalConfigs = null)
		{
			if (!initialLoad)
			{
				return;
			}

			initialLoad = false;
			
			try
			{
				// Building the configs fetches the token synchronously, so a failure there or in
				// the call lands in the catch below.
				Bridge.Call(WebViewSetupFunc, ConfigsForWebView(fenrevioApi, localSettings));
			}
			catch (Exception e)
			{
				initialLoad = true;
				Log.Error(LogTag, $@"Library WebView could not navigate. Possibly user is not logged in? {e.Message}");
			}
		}

		/// <summary>
		/// With no signed-in user the membership type is empty. Otherwise it is serialized with
		/// Json.NET and stripped of surrounding quotes, so a value serialized as the string
		/// "Premium" is sent as Premium. The last entry names the setup function under the bridge's
		/// config key.
		/// </summary>
		static Dictionary<string, string> ConfigsForWebView(IFenrevioApiService fenrevioApi, ILocalSettings localSettings)
		{
			var user = fenrevioApi.CurrentlyAuthenticatedUser;
			var token = fenrevioApi.GetTokenSynchronously();
			var usertype = user != null ? JsonConvert.SerializeObject(user.SubscriptionType).Trim('\'', '"') : string.Empty;
			var serialNumber = localSettings.SoftwareNumber.ToString();
			var baseGatewayApiUrl = fenrevioApi.Environment.BaseGatewayAPIUrl;

			return new Dictionary<string, string>
			{
				{@"token", token},
				{@"membershipType", usertype},
				{@"softwareNumber", serialNumber},
				{@"baseGatewayAPIUrl", baseGatewayApiUrl},
				{JavascriptBridge.MethodToSetConfigs, WebViewSetupFunc}
			};
		}

		/// <summary>
		/// Static so other screens can warm up the page ahead of time. Services come from the Mvx
		/// container, and the configs, including the synchronous token fetch, are built on the
		/// calling thread. Only the store call is moved to the main thread.
		/// </summary>
		public static void PreloadWebview (IFenrevioApiService fenrevioApi, ILocalSettings localSettings)
		{
			IWebViewStore webViewStore = Mvx.Resolve<IWebViewStore>();
			IMvxMainThreadDispatcher dispatcher = Mvx.Resolve<IMvxMainThreadDispatcher>();

			IFeatureFlagManager featureFlagManager = Mvx.Resolve<IFeatureFlagManager>();
			var webviewUrl = featureFlagManager.GetString(FeatureFlags.LIBRARY_WEBVIEW);
			var configs = ConfigsForWebView(fenrevioApi, localSettings);
			dispatcher.RequestMainThreadAction(() =>
			{
				webViewStore.PreloadWebView(webviewUrl, configs, LibraryWebviewTTL);
			});
		}
	}
}
