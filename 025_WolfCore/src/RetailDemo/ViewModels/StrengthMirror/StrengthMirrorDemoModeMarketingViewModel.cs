/*
 * Drives the marketing screen shown in demo mode. When assets are refreshed, it looks up thirteen
 * named images in the stored download reports: one header image, three feature images and nine
 * workout-type images. It fills three bindable path lists and records whether all lookups
 * succeeded in FinishedUpdatingAssets. The exit button asks for confirmation first. After
 * confirmation, the screen leaves demo mode for online onboarding or for the offline first-run
 * welcome screen, and the navigation stack is cleared.
 */
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity;
using System.Collections.Generic;
using System.Windows.Input;
using Wolf.Core.Analytics;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.RetailDemo.ViewModels.StrengthMirror
{
	public class StrengthMirrorDemoModeMarketingViewModel
		: DemoModeMarketingViewModelBase
	{
		/// <summary>
		/// Each name is passed to UpdateBindableAssetListWithAssetPath along with the stored asset
		/// map, and the result decides which bindable list gets the path.
		/// </summary>
		private const string ImageFileNameMarketingHeader = "marketing-header.jpg";
		private const string ImageFileNameFeature1 = "feature-image-1.jpg";
		private const string ImageFileNameFeature2 = "feature-image-2.jpg";
		private const string ImageFileNameFeature3 = "feature-image-3.jpg";
		private const string ImageFileNameWorkoutType1 = "workout-type-01.jpg";
		private const string ImageFileNameWorkoutType2 = "workout-type-02.jpg";
		private const string ImageFileNameWorkoutType3 = "workout-type-03.jpg";
		private const string ImageFileNameWorkoutType4 = "workout-type-04.jpg";
		private const string ImageFileNameWorkoutType5 = "workout-type-05.jpg";
		private const string ImageFileNameWorkoutType6 = "workout-type-06.jpg";
		private const string ImageFileNameWorkoutType7 = "workout-type-07.jpg";
		private const string ImageFileNameWorkoutType8 = "workout-type-08.jpg";
		private const string ImageFileNameWorkoutType9 = "workout-type-09.jpg";

		public ICommand ExitDemoModeButtonTap { get; }

		protected IWolfTrackingService wolfTrackingService;

		public StrengthMirrorDemoModeMarketingViewModel(
				ILocalSettings localSettings,
				IOldRetailDemoMode1Service demoMode1Service,
				IWolfTrackingService wolfTrackingService,
				IWolfAnalytics analytics)
			: base(
				  localSettings, 
				  demoMode1Service, 
				  analytics)
		{
			this.wolfTrackingService = wolfTrackingService;

			ExitDemoModeButtonTap = new MvxCommand(DoExitDemoModeButtonTapped);
		}

		/// <summary>
		/// Each failure path sets FinishedUpdatingAssets to false before returning, so the view
		/// always gets a definite result.
		/// </summary>
		protected override void UpdateAssetPaths()
		{
			if (DemoMode1Service == null)
			{
				Log.Error(LogTag, $"Error getting image asset file paths. DemoMode1Service was null.");
				FinishedUpdatingAssets.Value = false;
				return;
			}

			Dictionary<string, FileDownloadReport> allAssets = null;
			// Stored assets are read only when the service is the expected type and also reports
			// ShouldUseSmdmAssets; otherwise allAssets stays null.
			if (DemoMode1Service is IOldRetailDemoMode1Service service && service.ShouldUseSmdmAssets)
			{
				allAssets = service.GetStoredAssets();
			}

			// The count check is what ends the update when the branch above left the map null or
			// the service returned no entries.
			var assetCount = allAssets.CountSafe();
			if (assetCount < 1)
			{
				Log.Error(LogTag, $"Error getting image asset file paths. DemoMode1Service returned a null or empty asset list.");
				FinishedUpdatingAssets.Value = false;
				return;
			}

			// The non-short-circuiting &= still runs every later lookup after one fails. For
			// example, a missing feature-image-2 makes the result false, but all nine workout-type
			// images are still added.
			var isCompleted = true;

			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameMarketingHeader, ImagePathsMarketingHeader, allAssets);

			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameFeature1, ImagePathsFeatures, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameFeature2, ImagePathsFeatures, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameFeature3, ImagePathsFeatures, allAssets);

			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType1, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType2, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType3, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType4, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType5, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType6, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType7, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType8, ImagePathsWorkoutTypes, allAssets);
			isCompleted &= UpdateBindableAssetListWithAssetPath(ImageFileNameWorkoutType9, ImagePathsWorkoutTypes, allAssets);

			// Set before logging, so the reported result does not depend on the log calls.
			FinishedUpdatingAssets.Value = isCompleted;

			if (isCompleted)
			{
				Log.Trace(LogTag, "All Demo Mode assets intact and accounted for:");
				// The whole asset map is dumped as indented JSON in both branches, so a failure
				// log shows exactly which reports were present.
				Log.Trace(LogTag, Newtonsoft.Json.JsonConvert.SerializeObject(allAssets, Newtonsoft.Json.Formatting.Indented));
			}
			else
			{
				Log.Error(LogTag, "Some or all Demo Mode assets were missing or not intact. Stored assets:");
				Log.Error(LogTag, Newtonsoft.Json.JsonConvert.SerializeObject(allAssets, Newtonsoft.Json.Formatting.Indented));
			}
		}

		/// <summary>
		/// Ignores taps once navigation has started or the view model is disposed. The exit logic
		/// runs only if the user confirms in the dialog, whose button labels are upper-cased.
		/// </summary>
		private void DoExitDemoModeButtonTapped()
		{
			if (isNavigatingAway || isDisposed)
			{
				return;
			}

			this.ShowSimpleConfirmationDialog(
				AppStrings.strength_mirror_demo_mode_exit_dialog_title,
				AppStrings.strength_mirror_demo_mode_exit_dialog_message,
				() => OnExitConfirmed(),
				AppStrings.strength_mirror_demo_mode_exit_dialog_cancel.ToUpper(),
				AppStrings.strength_mirror_demo_mode_exit_dialog_confirm.ToUpper()
			);
		}

		/// <summary>
		/// The guard is checked again because the dialog may be answered after another navigation
		/// has begun. Setting isNavigatingAway before navigating makes a second confirmation a
		/// no-op.
		/// </summary>
		private void OnExitConfirmed()
		{
			if (isNavigatingAway || isDisposed)
			{
				return;
			}

			isNavigatingAway = true;

			Log.Trace(LogTag, $"Strength Mirror Demo Mode exit confirmed.");

			// With a connection the user goes to web onboarding. Offline, FirstRun is set so the
			// tracking service restarts first-run handling, then the welcome screen opens. Both
			// paths clear the navigation stack.
			var internetIsConnected = CrossConnectivity.Current.IsConnected;
			if (internetIsConnected)
			{
				Log.Trace(LogTag, $"Internet is connected. Navigating to OnboardingWebViewModel");
				this.GoToViewModelAndClearNavStack<OnboardingWebViewModel>(null, null);
			}
			else
			{
				Log.Trace(LogTag, $"Internet is not connected. Beginning first run procedure.");
				wolfTrackingService.FirstRun = true;
				this.GoToViewModelAndClearNavStack<WelcomeViewModel>(null, null);
			}
		}
		
		/// <summary>
		/// Supplies the Strength Mirror video screen as the destination for the base class's video
		/// navigation.
		/// </summary>
		protected override void NavigateToAppropriateVideoVM()
		{
			this.GoToViewModelAndClearNavStack<StrengthMirrorDemoModeVideoViewModel>(null, null);
		}
	}
}
