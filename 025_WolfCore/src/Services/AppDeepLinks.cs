/*
 * Routes incoming deep-link paths to app screens. At construction it registers a regex pattern and
 * a handler per path with the linking service, and wraps most handlers so they return false unless
 * a logged-in premium or enabled user exists. Each handler checks device type or feature flags,
 * builds a NavObject, and then either shows one view model directly or passes a chain (dashboard
 * root, then target screens) to ShowRootThenViewModel. That method trims the chain against the
 * currently shown view model and plays the rest on a background task, one screen per interval,
 * while the shared isNavigating flag drops other chained links. Query values arrive in the args
 * dictionary, and GetRequestedModality normalises the modality value.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Logger;
using MoreLinq;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Connection;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using Wolf.Core.Util;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Feed;
using Wolf.Core.ViewModels.Library;
using Wolf.Core.ViewModels.Live;
using Wolf.Core.ViewModels.PreWorkout;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Settings.ConnectedApps;
using Wolf.Core.ViewModels.Settings.Feedback;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Wolf.Core.ViewModels.DrawMap;
using Wolf.Core.ViewModels.TrophyCase;
using Xamarin.Essentials;

namespace Wolf.Core.Services
{
	public class AppDeepLinks : IAppDeepLinks
	{
		readonly Shire.Core.Services.IAppLinking appLinking;
		readonly IMvxViewDispatcher viewDispatcher;
		readonly IDeviceInformation deviceInformation;
		readonly IFeatureFlagManager featureFlagManager;
		readonly ILocalSettings localSettings;
		readonly IFenrevioApiService apiService;

		const string LogTag = "DeepLinking";

		/// <summary>
		/// Set while a chained navigation task runs; ShowRootThenViewModel ignores new chains while
		/// it is true but still reports success for them.
		/// </summary>
		bool isNavigating;

		const string modalityArgName = "modality";
		
		/// <summary>
		/// Pause in milliseconds after each screen of a chained navigation, so with 1000 a
		/// three-screen chain takes about three seconds; protected and writable so subclasses can
		/// change it.
		/// </summary>
		protected int multilinkInnerWaitTimeMs = 1000;

		public AppDeepLinks(
			Shire.Core.Services.IAppLinking appLinking,
			IMvxViewDispatcher viewDispatcher,
			IDeviceInformation deviceInformation,
			IFeatureFlagManager featureFlagManager,
			ILocalSettings localSettings,
			IFenrevioApiService apiService)
		{
			this.appLinking = appLinking;
			this.viewDispatcher = viewDispatcher;
			this.deviceInformation = deviceInformation;
			this.featureFlagManager = featureFlagManager;
			this.localSettings = localSettings;
			this.apiService = apiService;

			// Runs after all fields are assigned, because registration reads
			// deviceInformation.IsBuiltIn and the registered handlers use the other services.
			SetupHandlers();
		}

		void SetupHandlers()
		{
			RegisterHandler("^/dashboard", NavigateToDashboard);
			// The third argument turns the user check off on built-in devices, so library, trophy
			// case, workout and program links open there without a logged-in user.
			RegisterHandler("^/library", NavigateToLibrary, !deviceInformation.IsBuiltIn);
			RegisterHandler("^/trophy-case", NavigateToTrophyCase, !deviceInformation.IsBuiltIn);
			// The id class includes the hyphen, so GUID-style ids match; the liveworkout pattern
			// below allows only hex digits.
			RegisterHandler("^/workout/(?<id>[0-9-a-fA-F]+)", NavigateToWorkout, !deviceInformation.IsBuiltIn);
			RegisterHandler("^/live-schedule", TryShowLiveSchedule);
			RegisterHandler("^/whats-new", TryShowWhatsNew);
			RegisterHandler("^/draw-map", TryShowDrawMapViewModel);
			// Shows the dashboard directly with a cleared stack and a prompt for BLE pairing,
			// bypassing the chained navigation and its isNavigating guard.
			RegisterHandler("^/pairdevice", (args, currentVm, deepLink) =>
				ShowViewModel<DashboardViewModel>(new DashboardViewModel.NavObject
				{
					PromptForBleWhenShown = true,
					DeepLink = deepLink
				}, ShireViewParams.AnimateTransitionAndClearStack()));
			RegisterHandler("^/programDetails/(?<id>[0-9-a-fA-F]+)", GoToLibraryAndProgram, !deviceInformation.IsBuiltIn);
			RegisterHandler("^/liveworkout/(?<id>[0-9a-fA-F]+)", TryShowLiveWorkout);
			RegisterHandler("^/calendar", (args, currentVm, deepLink)  => // This one never fails, always calls ShowViewModelOnDash
				ShowViewModelOnDashboard<FeedViewModel>(currentVm, new BaseWebViewViewModel.NavObject { DeepLink = deepLink }));
			RegisterHandler("^/settings/secondary-users", (args, currentVm, deepLink)  => // This one never fails, always calls ShowViewModelOnDash
				ShowViewModelOnDashboard<ManageAccountsViewModel>(currentVm));
			RegisterHandler("^/settings/connected", TryShowConnectedApps);
			RegisterHandler("^/settings/account-info", (args, currentVm, deepLink) => // This one never fails, always calls ShowViewModelOnDash
				ShowViewModelOnDashboard<MyProfileViewModel>(currentVm));
			// Anchored only at the start, so this pattern also matches every longer /settings path
			// registered above.
			RegisterHandler("^/settings", (args, currentVm, deepLink) => // This one never fails, always calls ShowViewModelOnDash
				ShowViewModelOnDashboard<SettingsViewModel>(currentVm));
			RegisterHandler("^/feedback", (args, currentVm, deepLink) => // This one never fails, always calls ShowViewModelOnDash
				ShowViewModelOnDashboard<FeedbackViewModel>(currentVm));
		}

		void RegisterHandler(string pattern, Func<Dictionary<string, string>, Type, string, bool> handler, bool waitForUser = true)
		{
			appLinking.RegisterDeepLinkHandler(
				pattern,
				(args, currentVm, deepLink) =>
				{
					// With waitForUser true (the default), the link is refused with false unless
					// the API service reports both a logged-in user and a premium or enabled user;
					// otherwise the handler's own result is returned.
					if (waitForUser)
					{
						if (!apiService.HasLoggedInUser || !apiService.HasPremiumOrEnabledUser)
						{
							return false;
						}
					}
					return handler(args, currentVm, deepLink);
				});
		}

		bool TryShowDrawMapViewModel(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			// Drawing a map is offered on tablets only; on other devices the link is logged and
			// refused.
			if (deviceInformation.IsTablet)
			{
				return ShowViewModelOnDashboard<DrawMapViewModel>(currentViewModel, new BaseWebViewViewModel.NavObject { DeepLink = deepLink });
			}

			Log.Trace(LogTag, "Draw your own map deep link was invoked, but the device is not a tablet, so we did nothing.");
			return false;
		}

		bool TryShowWhatsNew(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			if (featureFlagManager.IsFeatureEnabled(FeatureFlags.FeatureAnnouncementsEnabled))
			{
				// The page address comes from a feature-flag string, not from the link.
				return ShowViewModelOnDashboard<CloseableWebViewViewModel>(currentViewModel, new CloseableWebViewViewModel.NavObject
				{
					LogTag = "WebView",
					Url = featureFlagManager.GetString(FeatureFlags.WhatsNewWebViewUrl),
					DeepLink = deepLink
				});
			}

			Log.Trace(LogTag, "Whats new deep link was invoked, but feature announcements are not enabled, so we did nothing.");
			return false;
		}

		bool TryShowLiveSchedule(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			// Live availability is controlled by separate flags for tablets and phones.
			var liveEnabled = deviceInformation.IsTablet
				? featureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutTablet)
				: featureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutPhone);

			if (liveEnabled)
			{
				var navObject = new LiveScheduleViewModel.NavObject
				{
					InitialModality = GetRequestedModality(args),
					DeepLink = deepLink
				};
				return ShowViewModelOnDashboard<LiveScheduleViewModel>(currentViewModel, navObject);
			}

			Log.Trace(LogTag, "Live schedule deep link was invoked, but live is not enabled on this device, so we did nothing.");
			return false;
		}

		bool TryShowLiveWorkout(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			var liveEnabled = deviceInformation.IsTablet
				? featureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutTablet)
				: featureFlagManager.IsFeatureEnabled(FeatureFlags.LiveWorkoutPhone);

			if (liveEnabled)
			{

				// args["id"] throws KeyNotFoundException if the arguments lack an id; the id is
				// passed as a schedule id, not a workout id.
				var navObject = new PreWorkoutViewModel.NavObject
				{
					ScheduleId = args["id"],
					WorkoutSource = WorkoutSource.DeepLink,
					DashboardIndex = -1,
					DeepLink = deepLink
				};
				return ShowViewModelOnDashboard<PreWorkoutViewModel>(currentViewModel, navObject);
			}
			else
			{
				Log.Trace(LogTag,
					"Live workout deep link was invoked, but live is not enabled on this device. Opening schedule url instead");
				// With live off, the user still lands on the dashboard with the live schedule page
				// queued to open externally, so this branch returns the dispatcher's result rather
				// than false.
				return ShowViewModel<DashboardViewModel>(new DashboardViewModel.NavObject
				{
					ExternalUrlToOpen = "https://www.fitness-app.example/live-schedule"
				}, ShireViewParams.AnimateTransitionAndClearStack());
			}
		}

		bool TryShowConnectedApps(Dictionary<string, string> args, Type currentViewModel, string deepLink)  // This one only fails if the feature flag is turned off
		{
			if (featureFlagManager.IsFeatureEnabled(FeatureFlags.ConnectedAppsFeature))
			{
				return ShowViewModelOnDashboard<ConnectedAppsListViewModel>(currentViewModel);
			}

			Log.Trace(LogTag,
				"Connected apps deep link was invoked, but connected apps is not enabled, so we did nothing.");
			return false;
		}

		// Convenience method to make this file easier to work with without having to mess with types and animate bool params regularly
		bool ShowViewModel<T>(object navObject = null, MvxBundle presentationBundle = null)
			where T : BaseViewModel
		{
			return ShowViewModel(typeof(T), navObject, presentationBundle);
		}

		// Convenience method to make this file easier to work with without having to mess with types and animate bool params regularly
		bool ShowViewModel(Type type, object navObject = null, MvxBundle presentationBundle = null)
		{
			// The nav object is flattened into a simple property dictionary for the bundle; a null
			// nav object gives a bundle built from null.
			var bundle = new MvxBundle(navObject?.ToSimplePropertyDictionary());
			var request = new MvxViewModelRequest(type, bundle, presentationBundle, null);

			// Returns the dispatcher's own result, so a refused show reaches the linking service
			// as false.
			return viewDispatcher.ShowViewModel(request);
		}

		bool ShowViewModelOnDashboard<T>(Type currentViewModel, object navObject = null, MvxBundle presentationBundle = null)
			where T : BaseViewModel
		{
			// Builds a two-step chain: the dashboard root, then T with its nav object.
			return ShowRootThenViewModel<DashboardViewModel>(currentViewModel, (typeof(T), navObject, presentationBundle));
		}

		bool ShowRootThenViewModel<TRootViewModel>(
			Type currentViewModel,
			params (Type viewModelType, object navObject, MvxBundle presentationBundle)[] finalViewModels)
			where TRootViewModel : MainToolbarViewModel
		{
			// We do this whole convoluted thing because, if the user is sitting on a specific
			// workout's details page and opens up a new deep link, we want to navigate to the new
			// workout. We don't want to remain on the old workout.
			var currentVmStateIndex = int.MaxValue;

			var allVms = new List<(Type, object, MvxBundle)>
			{
				(typeof(TRootViewModel), null, ShireViewParams.AnimateTransitionAndClearStack())
			};
			allVms.AddRange(finalViewModels);

			// Finds the first position of the current view model in the root-plus-targets chain.
			for (var i = 0; i < allVms.Count; i++)
			{
				if (allVms[i].Item1 == currentViewModel)
				{
					currentVmStateIndex = i;
					break;
				}
			}

			// Re-sets the root view model every time to avoid weirdness where we stay on the viewmodel that would be deeplinked to, but navigated to it from another screen so the top of the view isn't showing
			// (this commonly happens on the library page). In this case it looks like nothing happened to the user when they click the deep link, we want to effectively refresh the root screen
			if (currentVmStateIndex < allVms.Count - 1)
			{
				// Example with chain Dashboard, Library, Details (Count 3): current Library gives
				// index 1 < 2, so Dashboard and Library are removed and only Details is shown;
				// current Details gives index 2, not below 2, so the whole chain replays from the
				// dashboard; an unrelated screen keeps all three.
				allVms.RemoveRange(0, currentVmStateIndex + 1);
			}

			// We use this isNavigating guard to prevent mashing multi-link button
			// from creating crazy mess of screens
			if (!isNavigating)
			{
				isNavigating = true;
				// Navigation runs off the calling thread, so this method returns before any screen
				// appears.
				Task.Run(async () =>
				{
					try
					{
						isNavigating = true;
						foreach (var (vmType, navObject, presentationBundle) in allVms)
						{
							// Stops at the first screen the dispatcher refuses, so later screens
							// in the chain are skipped.
							if (!ShowViewModel(vmType, navObject, presentationBundle))
							{
								break;
							}

							// The delay also follows the last screen, keeping isNavigating set for
							// one more interval.
							await Task.Delay(multilinkInnerWaitTimeMs);
						}
					}
					catch (Exception e)
					{
						Log.Error(LogTag, $"Tried to navigate with a deep link but something went wrong: {e}");
					}
					finally
					{
						// Cleared even after an exception, so a failed chain does not block later
						// links.
						isNavigating = false;
					}
				});
			}

			// Reports success even when the guard dropped the chain or a later step fails, since
			// navigation happens asynchronously.
			return true;
		}
		bool GoToLibraryAndProgram(Dictionary<string, string> args, Type currentVm, string deepLink)
		{
			var id = args["id"];

			var programArgObj = new DetailsViewModel.NavObject
			{
				Id = id,
				UrlRouteName = "program",
				ReferralSource = WorkoutSource.Library.ToString(),
				DeepLink = deepLink
			};

			// An optional urlRouteName argument replaces the default "program" route.
			if (args.TryGetValue("urlRouteName", out var urlRoute))
			{
				programArgObj.UrlRouteName = urlRoute;
			}

			var libNavObj = new LibraryAthenaeumViewModel.NavObject
			{
				InitialModality = GetRequestedModality(args),
			};

			// Opened from the library, the trim in ShowRootThenViewModel leaves only Details to
			// show; from elsewhere all three screens play one interval apart.
			return ShowRootThenViewModel<DashboardViewModel>(currentVm,
				(typeof(LibraryAthenaeumViewModel), libNavObj, null),
				(typeof(DetailsViewModel), programArgObj, null));
		}

		bool NavigateToDashboard(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			// No query arguments gives a plain dashboard with a cleared stack.
			if (args.IsNullOrEmpty())
			{
				return ShowViewModel<DashboardViewModel>(new DashboardViewModel.NavObject { DeepLink = deepLink }, ShireViewParams.AnimateTransitionAndClearStack());
			}

			// Arguments without a modality fall through to the same plain dashboard as no
			// arguments.
			var modalityStr = GetRequestedModality(args);
			if (!modalityStr.IsNullOrEmpty())
			{
				return ShowViewModel<DashboardViewModel>(new DashboardViewModel.NavObject
				{
					InitialModality = modalityStr,
					DeepLink = deepLink
				}, ShireViewParams.AnimateTransitionAndClearStack());
			}
			else
			{
				return ShowViewModel<DashboardViewModel>(new DashboardViewModel.NavObject
				{
					DeepLink = deepLink
				}, ShireViewParams.AnimateTransitionAndClearStack());
			}
		}

		bool NavigateToWorkout(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			// args["id"] throws if the arguments lack an id; unlike the live path, the id goes
			// into WorkoutId.
			var workoutNavObject = new PreWorkoutViewModel.NavObject
			{
				WorkoutId = args["id"],
				WorkoutSource = WorkoutSource.NA,
				DashboardIndex = -1,
				DeepLink = deepLink
			};

			return ShowViewModelOnDashboard<PreWorkoutViewModel>(currentViewModel, workoutNavObject);
		}

		string SanitizeLibrarySearchInput(string dirty)
		{
			// Null stays null and an empty string comes back empty.
			if (dirty == null)
			{
				return null;
			}

			// Keeps only letters, digits, '+', '%' and '-', so encoded spaces as in "full+body" or
			// "full%20body" survive, while "full body!" becomes "fullbody".
			var builder = new StringBuilder();
			dirty.ForEach(c =>
			{
				if (char.IsLetterOrDigit(c) || c == '+' || c == '%' || c == '-')
				{
					builder.Append(c);
				}
			});
			return builder.ToString();
		}

		bool NavigateToTrophyCase(Dictionary<string, string> args, Type currentViewModel, string deepLink)  // Only fails if the feature flag is disabled
		{
			if (featureFlagManager.IsFeatureEnabled(FeatureFlags.TrophyCaseEnabled))
			{
				// No arguments opens the trophy case root.
				if (args.Count == 0)
				{
					return ShowViewModelOnDashboard<TrophyCaseViewModel>(currentViewModel,
						new BaseWebViewViewModel.NavObject { DeepLink = deepLink });
				}
				var effectiveArgs = new Dictionary<string, string>(args);
				var modality = GetRequestedModality(effectiveArgs);
				if (effectiveArgs.ContainsKey(modalityArgName))
				{
					effectiveArgs.Remove(modalityArgName);
				}

				LibraryAthenaeumViewModel.NavObject navObject;
				// A page argument names a challenge to open inside the trophy case; without it the
				// trophy case root is built.
				if (args.ContainsKey("page"))
				{
					var challengeId = args["page"];
					navObject = LibraryAthenaeumViewModel.NavObject.CreateTrophyCaseWith(challengeId);
				}
				else
				{
					navObject = LibraryAthenaeumViewModel.NavObject.CreateTrophyCase();
				}

				// The link and modality are added after the factory has built the nav object.
				navObject.DeepLink = deepLink;
				navObject.InitialModality = modality;

				return ShowViewModelOnDashboard<TrophyCaseViewModel>(currentViewModel, navObject);
			}
			return false;
		}
		bool NavigateToLibrary(Dictionary<string, string> args, Type currentViewModel, string deepLink)
		{
			var navObject = new LibraryAthenaeumViewModel.NavObject { DeepLink = deepLink };
			if (args.Count == 0)
			{
				// Deep linking to top level means clear anything else down that we're on (e.g. on Details page) and show the library root
				return ShowViewModelOnDashboard<LibraryAthenaeumViewModel>(currentViewModel, navObject);
			}

			// A copy, so removing modality leaves the caller's args intact; the number of keys
			// left decides which library view is built.
			var effectiveArgs = new Dictionary<string, string>(args);
			var modalityStr = GetRequestedModality(effectiveArgs);
			if (effectiveArgs.ContainsKey(modalityArgName))
			{
				effectiveArgs.Remove(modalityArgName);
			}

			var usedLibraryCreator = false;

			// cases:
			// category alone
			// category with sub
			// trainer alone
			// single sub-page

			switch (effectiveArgs.Count)
			{
				case 0:
					// Only a modality was given (args is non-empty but nothing remains), so a bare
					// NavObject is used and the modality is applied below.
					if (args.ContainsKey(modalityArgName))
					{
						navObject = new LibraryAthenaeumViewModel.NavObject();	// No initial page; no search
						usedLibraryCreator = true;
					}
					break;
				case 1:
					// With exactly one key left, page wins over trainer and trainer wins over
					// category; any other lone key, such as duration, falls through to the search
					// below.
					if (args.ContainsKey("page"))
					{
						var subPage = args["page"];
						navObject = LibraryAthenaeumViewModel.NavObject.CreatePage(subPage);

						// The challenges page opens in challenges toolbar mode only when the
						// challenges button flag is on and the trophy case flag is off.
						if (subPage == "challenges" &&
						    featureFlagManager.IsFeatureEnabled(FeatureFlags.ChallengesButtonEnabled) &&
						    !featureFlagManager.IsFeatureEnabled(FeatureFlags.TrophyCaseEnabled))
						{
							navObject.DefaultToolbarMode = MainToolbarViewModel.ToolbarMode.Challenges;
						}

						usedLibraryCreator = true;
						break;
					}

					if (args.ContainsKey("trainer"))
					{
						navObject = LibraryAthenaeumViewModel.NavObject.CreateTrainer(SanitizeLibrarySearchInput(args["trainer"]));
						usedLibraryCreator = true;
						break;
					}

					if (args.ContainsKey("category"))
					{
						navObject = LibraryAthenaeumViewModel.NavObject.CreateCategory(SanitizeLibrarySearchInput(args["category"]));
						usedLibraryCreator = true;
					}
					break;
				case 2:
					// Only the category-plus-subcategory pair is handled here; for example,
					// category=strength&duration=30 goes to the search with Category "strength"
					// and Duration "30".
					if (args.ContainsKey("category") && args.ContainsKey("subcategory"))
					{
						navObject = LibraryAthenaeumViewModel.NavObject.CreateCategory(
							SanitizeLibrarySearchInput(args["category"]),
							SanitizeLibrarySearchInput(args["subcategory"]));
						usedLibraryCreator = true;
					}
					break;
			}

			// If we haven't used a NOBL-based library creator above, create a search nav obj from system name + value:
			if (!usedLibraryCreator)
			{
				// Copies each known key, sanitised, into search parameters and ignores unknown
				// keys; "environment" fills LocationType.
				var librarySearchParams = new LibraryAthenaeumViewModel.LibrarySearchParams();

				if (args.TryGetValue("category", out var cat))
					librarySearchParams.Category = SanitizeLibrarySearchInput(cat);
				if (args.TryGetValue("trainer", out var trainerId))
					librarySearchParams.TrainerId = SanitizeLibrarySearchInput(trainerId);
				if (args.TryGetValue("continent", out var continent))
					librarySearchParams.Continent = SanitizeLibrarySearchInput(continent);
				if (args.TryGetValue("target-area", out var targetArea))
					librarySearchParams.TargetArea = SanitizeLibrarySearchInput(targetArea);
				if (args.TryGetValue("environment", out var environment))
					librarySearchParams.LocationType = SanitizeLibrarySearchInput(environment);
				if (args.TryGetValue("required-equipment", out var equipment))
					librarySearchParams.RequiredEquipment = SanitizeLibrarySearchInput(equipment);
				if (args.TryGetValue("duration", out var duration))
					librarySearchParams.Duration = SanitizeLibrarySearchInput(duration);
				if (args.TryGetValue("intensity", out var intensity))
					librarySearchParams.Intensity = SanitizeLibrarySearchInput(intensity);
				if (args.TryGetValue("language", out var language))
					librarySearchParams.Language = SanitizeLibrarySearchInput(language);
				if (args.TryGetValue("completed", out var completed))
					librarySearchParams.Completed = SanitizeLibrarySearchInput(completed);

				navObject = LibraryAthenaeumViewModel.NavObject.CreateSearch(librarySearchParams);
			}

			// Applied on every path, overwriting whatever the factory set.
			navObject.DeepLink = deepLink;
			navObject.InitialModality = modalityStr;

			// When a main-toolbar screen is already showing, the library is pushed directly
			// without the dashboard root; from any other screen, or with no current view model, it
			// goes through the dashboard chain.
			if (currentViewModel != null && currentViewModel.IsSubclassOf(typeof(MainToolbarViewModel)))
			{
				return ShowViewModel<LibraryAthenaeumViewModel>(navObject);	// Only one instance of library deeplinked at any given time
			}
			else
			{
				return ShowViewModelOnDashboard<LibraryAthenaeumViewModel>(currentViewModel, navObject);
			}
		}

		string GetRequestedModality(Dictionary<string, string> args)
		{
			// A missing modality key yields null, which callers pass on as no initial modality.
			if (!args.ContainsKey(modalityArgName))
			{
				return null;
			}

			try
			{
				// A numeric value is treated as a software number type and converted to a
				// lowercase mock type name; any other value, such as "bike", is returned
				// unchanged.
				var modality = int.TryParse(args[modalityArgName], out var softwareNumberType)
					? DashboardNonConnectedUtils.ConvertSoftwareNumberTypeToMockType(softwareNumberType).ToString().ToLowerInvariant()
					: args[modalityArgName];

				return modality;
			}
			catch (ArgumentException e)
			{
				// A conversion that throws ArgumentException is logged and treated as no modality.
				Log.Error(LogTag, "Exception converting software number to mock type", e);
				return null;
			}
		}
	}
}
