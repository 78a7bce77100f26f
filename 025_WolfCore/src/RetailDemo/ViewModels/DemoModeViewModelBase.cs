/*
 * Provides navigation and cleanup shared by demo-mode screens, plus the marketing screen shown in
 * retail demo mode. The abstract base holds the old demo-mode service and can send the app to a
 * demo screensaver or marketing page, clearing the navigation stack by default. It also runs a
 * disposal hook on both close and dispose. The marketing view model picks its features and header
 * scaling from the console type. It resolves the image asset paths that the inherited base asks
 * for, and gates the start-workout and exit-demo commands on the console's reported state.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using Shire.Core.Services;
using Pelrenia.Core;
using fenreVio.Logger;
using Wolf.Core.Analytics;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.RetailDemo.ViewModels.StrengthMirror;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Dialogs;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using Pelrenia.Core.Console;
using Wolf.Core.Resources;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using Wolf.Core.DemoMode;

namespace Wolf.Core.RetailDemo.ViewModels
{
    /// <summary>
    /// Base for demo-mode screens, so each can return to the screensaver or marketing page without
    /// repeating the demo-mode checks.
    /// </summary>
    public abstract class DemoModeViewModelBase : BaseViewModel
    {
        /// <summary>
        /// Uses nameof of the base class, so every derived view model logs under the same tag
        /// rather than its own class name.
        /// </summary>
        protected string LogTag { get { return nameof(DemoModeViewModelBase); } }

        /// <summary>
        /// Can be null, so every use in this class goes through a null-conditional or type check.
        /// </summary>
        protected IOldDemoModeService DemoMode1Service { get; }

        protected DemoModeViewModelBase(
            ILocalSettings localSettings,
            IOldDemoModeService demoMode1Service)
            : base(localSettings)
        {
            DemoMode1Service = demoMode1Service;
        }

        /// <summary>
        /// Empty by default; DoClose and Dispose both call it, so an override may run more than
        /// once and should tolerate that.
        /// </summary>
        protected virtual void DisposeDisposableObjects()
        {
        }

        /// <summary>
        /// Shows the view model as the only one on the navigation stack.
        /// </summary>
        protected bool GoToViewModelAndClearNavStack<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null)
            where TViewModel : IMvxViewModel
        {
            // The clear-stack bundle is used only when the caller passes none; a caller-supplied
            // bundle is used as given instead.
            return ShowViewModel<TViewModel>(parameterValuesObject, presentationBundle ?? Shire.Core.ShireMvx.ShireViewParams.ClearStackToRequested());
        }

        /// <summary>
        /// Back to the demo mode's screensaver, when the device is in demo mode; false otherwise.
        /// </summary>
        protected bool GoToRetailDemoModeScreensaverIfInDemoMode(bool keepNavStack = false, object parameterValuesObject = null, IMvxBundle presentationBundle = null)
        {
            // Comparing with true treats a null service the same as not being in demo mode, so
            // both return false without navigating.
            if (DemoMode1Service?.IsInDemoMode != true)
            {
                return false;
            }
            // With keepNavStack the screensaver is pushed on top of the current stack; otherwise
            // the stack is cleared down to the screensaver.
            return keepNavStack
                ? ShowViewModel<RetailDemoModeScreensaverViewModel>(parameterValuesObject, presentationBundle)
                : GoToViewModelAndClearNavStack<RetailDemoModeScreensaverViewModel>(parameterValuesObject, presentationBundle);
        }

        protected bool GoToStrengthMirrorDemoModeScreensaverIfInDemoMode()
        {
            // The && short-circuits, so outside demo mode nothing navigates and the result is
            // false; otherwise it is the navigation result.
            return DemoMode1Service?.IsInDemoMode == true
                   && GoToViewModelAndClearNavStack<StrengthMirrorDemoModeScreensaverViewModel>();
        }

        protected override void DoClose()
        {
            // Releases derived-class resources before the base close runs.
            DisposeDisposableObjects();
            base.DoClose();
        }

        protected virtual void GoToDemoModeMarketingPage(bool useReplayVideoButton = false)
        {
            // The strength-mirror check must come first because both branches need the same
            // service type; any other service type, or a null service, navigates nowhere.
            if (DemoMode1Service is IOldRetailDemoMode1Service && DemoMode1Service.ShouldUseSmdmAssets)
            {
                this.GoToViewModelAndClearNavStack<StrengthMirrorDemoModeMarketingViewModel>(
                    new DemoModeMarketingViewModelBase.NavObject {UseReplayVideoButton = useReplayVideoButton});
            }
            else if (DemoMode1Service is IOldRetailDemoMode1Service)
            {
                this.GoToViewModelAndClearNavStack<RetailDemoModeMarketingViewModel>(
                    new DemoModeMarketingViewModelBase.NavObject { UseReplayVideoButton = useReplayVideoButton });
            }
        }

        public override void Dispose()
        {
            // Runs the same hook as DoClose, so resources are released whichever of the two paths
            // ends the view model.
            DisposeDisposableObjects();

            base.Dispose();
        }
    }

    /// <summary>
    /// Marketing screen for retail demo mode, configured once in the constructor from the current
    /// console type.
    /// </summary>
    public class RetailDemoModeMarketingViewModel : DemoModeMarketingViewModelBase
    {
        private const string ImageFileNameHeaderImage = "marketing-header.jpg";

        private const string ImageFileNameWorkoutTypesRow1 = "workout-types.png";
        
        private const string ImageFileNameTrainersRow1 = "trainers.jpg";

        private const string ImageFileNameTrainersMirrorRow1 = "trainers.png";

        /// <summary>
        /// Together with the format below and "D2" padding, produces file names workout-type-01.jpg
        /// through workout-type-09.jpg.
        /// </summary>
        private const int NumberOfMirrorWorkoutTypes = 9;
        private const string ImageFileNameMirrorWorkoutPrefix = "workout-type-{0}.jpg";

        public System.Windows.Input.ICommand StartWorkoutButtonTap { get; }
        public System.Windows.Input.ICommand ExitDemoModeButtonTap { get; }

        protected IWolfTrackingService wolfTrackingService;

        /// <summary>
        /// Hides the base property so that an SMR_1goodman console also counts as a strength mirror
        /// here, which changes the trainer and workout images chosen.
        /// </summary>
        public new bool IsStrengthMirror => base.IsStrengthMirror
                                            || CurrentConsoleType == ConsoleType.SMR_1goodman;

        /// <summary>
        /// Any null in the chain yields false, so an unknown state is neither DMK nor idle.
        /// </summary>
        private bool IsInDmk => currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState ==
                                           ConsoleState.Dmk;
        private bool IsIdle => currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState ==
                                ConsoleState.Idle;

        /// <summary>
        /// currentConsoleService itself is not null-checked and must be set before this is read; a
        /// missing console or console info falls back to Hybrid.
        /// </summary>
        public ConsoleType CurrentConsoleType =>
            currentConsoleService.PhysicalConsole?.ConsoleInfo?.MachineType ?? ConsoleType.Hybrid;

        public readonly INCList<string> FeatureTitles = new NCList<string>(new System.Collections.Generic.List<string>());
        public readonly INCList<string> FeatureBodies = new NCList<string>(new System.Collections.Generic.List<string>());

        /// <summary>
        /// Set to true once FeatureTitles and FeatureBodies have been filled.
        /// </summary>
        public readonly INC<bool?> FinishedUpdatingFeatureText = new NC<bool?>();

        /// <summary>
        /// Set to true after MarketingFeatures has been built.
        /// </summary>
        public readonly INC<bool?> FinishedAddingMarketingFeatures = new NC<bool?>();

        /// <summary>
        /// FitCenter stays in effect for any console type absent from the table below.
        /// </summary>
        public readonly INC<ImageScaleType> HeaderBackgroundImageScaleType = new NC<ImageScaleType>(ImageScaleType.FitCenter);

        public readonly INC<bool> DarkScrollForBenefitsText = new NC<bool>();

        public readonly System.Collections.Generic.List<DemoModeMarketingFeature> MarketingFeatures = new System.Collections.Generic.List<DemoModeMarketingFeature>();

        /// <summary>
        /// Maps console types to header image scaling; for example Hybrid, the fallback type, has
        /// no entry, so its header keeps FitCenter.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<ConsoleType, ImageScaleType> consoleTypeBackgroundImageScaleType =
            new System.Collections.Generic.Dictionary<ConsoleType, ImageScaleType>
            {
                {ConsoleType.AE7,       ImageScaleType.FitCenter},
                {ConsoleType.E7,        ImageScaleType.FitCenter},
                {ConsoleType.FREE,      ImageScaleType.FitCenter },
                {ConsoleType.AE5000,    ImageScaleType.FitCenter},
                
                {ConsoleType.BIKE,       ImageScaleType.CenterCrop},
                {ConsoleType.BIKE_1west, ImageScaleType.CenterCrop},
                {ConsoleType.NTL,        ImageScaleType.CenterCrop},
                {ConsoleType.AE225,      ImageScaleType.CenterCrop},

                {ConsoleType.TOOL_1east, ImageScaleType.FitEnd},
                {ConsoleType.SMR_1goodman,ImageScaleType.CenterCrop},
            };

        public RetailDemoModeMarketingViewModel(
            ILocalSettings localSettings,
            IOldDemoModeService demoMode1Service,
            IWolfTrackingService wolfTrackingService,
            IWolfAnalytics analytics) : base(localSettings, demoMode1Service, analytics)
        {
            this.wolfTrackingService = wolfTrackingService;

            // Must run before the titles and bodies are copied, since that step reads
            // MarketingFeatures.
            CreateMarketingFeaturesList();
            
            UpdateMarketingFeaturesTitlesAndBodies();
            
            StartWorkoutButtonTap = new MvxCommand(StartWorkout);
            ExitDemoModeButtonTap = new MvxCommand(PromptExitDemoMode);
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            // Counts showing this screen as a touch for the strength-mirror monitor, when one
            // exists.
            StrengthMirrorTouchMonitor?.UpdateLastObservedTouch();
            // Checks the key first so that unlisted console types keep the current scale type.
            if (consoleTypeBackgroundImageScaleType.ContainsKey(CurrentConsoleType))
            {
                HeaderBackgroundImageScaleType.Value = consoleTypeBackgroundImageScaleType[CurrentConsoleType];
            }

            // Only these two console types get the dark scroll style for the benefits text.
            if (CurrentConsoleType == ConsoleType.TOOL_1east || CurrentConsoleType == ConsoleType.SMR_1goodman)
            {
                DarkScrollForBenefitsText.Value = true;
            }
        }

        /// <summary>
        /// SMR_1goodman gets four mirror features; other consoles get five, or four on TOOL_1east,
        /// which drops LiveEvents. List order is the order the features are shown in.
        /// </summary>
        private void CreateMarketingFeaturesList()
        {
            if (CurrentConsoleType == ConsoleType.SMR_1goodman)
            {
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.ReflectiveTraining, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.WorkoutVariety, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.StudioClasses, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.TrainingTogether, CurrentConsoleType));
            }
            else
            {
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.InteractivePersonalTraining, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.GlobalWorkouts, CurrentConsoleType));
                if (CurrentConsoleType != ConsoleType.TOOL_1east)
                {
                    MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.LiveEvents, CurrentConsoleType));
                }
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.StudioClasses, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.WorkoutVariety, CurrentConsoleType));
            }

            FinishedAddingMarketingFeatures.Value = true;
        }

        private void UpdateMarketingFeaturesTitlesAndBodies()
        {
            // Titles and bodies are added in the same loop, so index i in both lists describes the
            // same feature.
            foreach (var marketingFeature in MarketingFeatures)
            {
                FeatureTitles.Value.Add(marketingFeature.Title);
                FeatureBodies.Value.Add(marketingFeature.Body);
            }

            FinishedUpdatingFeatureText.Value = true;
        }

        protected override void UpdateAssetPaths()
        {
            // Both early exits leave FinishedUpdatingAssets false, which distinguishes them from a
            // full pass that found some files missing.
            if (DemoMode1Service == null)
            {
                Log.Error(LogTag, "Demo Mode Service is null, exiting.");
                FoundAllAssetsIntact.Value = false;
                FinishedUpdatingAssets.Value = false;
                return;
            }

            if (DemoMode1Service.GetStoredAssetList().IsNullOrEmpty())
            {
                Log.Error(LogTag, "No asset files were detected for Retail Demo Mode, exiting.");
                FoundAllAssetsIntact.Value = false;
                FinishedUpdatingAssets.Value = false;
                return;
            }

            // Combined with non-short-circuit &=, every asset is still looked up after a failure
            // and only the overall result turns false.
            var foundAllFiles = true;

            // Marketing header

            foundAllFiles &= UpdateBindableAssetListWithAssetPath(
                ImageFileNameHeaderImage, ImagePathsMarketingHeader);

            // Demo workout types

            foreach (var marketingFeature in MarketingFeatures)
            {
                // Only logs the missing file; the following call decides whether it counts as
                // found.
                if (!DemoMode1Service.DoesAssetExist(marketingFeature.ImageFileName))
                {
                    Log.Error(LogTag, $"Asset file {marketingFeature.ImageFileName} is missing, exiting.");
                }

                foundAllFiles &= UpdateBindableAssetListWithAssetPath(marketingFeature.ImageFileName, ImagePathsFeatures);
            }

            // Demo trainers
            foundAllFiles &= UpdateBindableAssetListWithAssetPath(
                IsStrengthMirror ? ImageFileNameTrainersMirrorRow1 : ImageFileNameTrainersRow1,
                ImagePathsTrainers);

            // Demo workouts
            if (IsStrengthMirror)
            {
                // Loads nine workout images in order into the same list, for example i = 3 gives
                // workout-type-03.jpg.
                for (var i = 1; i <= NumberOfMirrorWorkoutTypes; i++)
                {
                    foundAllFiles &= UpdateBindableAssetListWithAssetPath(
                        string.Format(ImageFileNameMirrorWorkoutPrefix, i.ToString("D2")), 
                        ImagePathsWorkoutTypes);
                }
            }
            else
            {
                foundAllFiles &= UpdateBindableAssetListWithAssetPath(
                    ImageFileNameWorkoutTypesRow1, ImagePathsWorkoutTypes);
            }

            if (foundAllFiles)
            {
                Log.Trace(LogTag, "All Demo Mode assets found.");
            }
            else
            {
                Log.Error(LogTag, "Error finding some Demo Mode asset files.");
            }

            // FinishedUpdatingAssets is true here even when foundAllFiles is false, so bindings
            // must check both flags.
            FoundAllAssetsIntact.Value = foundAllFiles;
            FinishedUpdatingAssets.Value = true;
        }

        private void StartWorkout()
        {
            // DMK is checked first so its own prompt wins over the generic unknown-state prompt.
            if (IsInDmk)
            {
                Log.Trace(LogTag, "Can't start demo workout while in DMK state.");

                PromptInsertDMK();

                return;
            }

            // SMR_1goodman consoles skip the idle requirement; every other type must report Idle.
            if (!IsIdle && CurrentConsoleType != ConsoleType.SMR_1goodman)
            {
                Log.Trace(LogTag, "Can't start workout due to unknown state: " +
                                  currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.CurrentState);

                PromptUnknownStateError();

                return;
            }

            // If the service is not registered or has no assets for this console, the tap does
            // nothing and shows no message.
            if (Mvx.TryResolve(out IRetailDemoLocalWorkoutService workoutService))
            {
                var workoutAssetsExist = workoutService.WorkoutAssetsExistForConsoleType(CurrentConsoleType);
                if (workoutAssetsExist)
                {
                    var workout = workoutService.GetWorkoutForConsoleType(CurrentConsoleType);
                    // Runs the start on a background task, so the command returns at once and does
                    // not wait for the workout.
                    Task.Run(async () =>
                    {
                        await BeginDemoWorkout(workout).ConfigureAwait(false);
                    }
                    );
                }
            }
        }

        private void PromptInsertDMK()
        {
            // Passes an empty action and an empty cancel label, leaving only the OK button to
            // dismiss the message.
            this.ShowSimpleConfirmationDialog(
                AppStrings.retail_demo_mode_insert_dmk_title, 
                AppStrings.retail_demo_mode_insert_dmk_message,
                () => { }, 
                string.Empty, 
                AppStrings.ok);
        }

        private void PromptUnknownStateError()
        {
            this.ShowSimpleConfirmationDialog(
                AppStrings.retail_demo_mode_unknown_state_title, 
                AppStrings.retail_demo_mode_unknown_state_message,
                () => { }, 
                string.Empty, 
                AppStrings.ok);
        }

        private void PromptInsertDMKToExitRDM()
        {
            this.ShowSimpleConfirmationDialog(
                AppStrings.retail_demo_mode_exit_insert_dmk_title,
                AppStrings.retail_demo_mode_exit_insert_dmk_message,
                () => { },
                string.Empty,
                AppStrings.ok);
        }

        private async Task BeginDemoWorkout(Workout workout)
        {
            // Rechecks disposal because this runs on a background task and the view model may have
            // closed in the meantime.
            if (isDisposed || workout == null)
            {
                return;
            }

            // Competition is disabled for the demo workout's general context.
            var context = new Shire.Core.Services.Playback.WorkoutRunnerContext(Workout.WorkoutContext.General)
            {
                DisableCompetition = true
            };

            // WaitForConsoleReady is passed through as the readiness callback for the start.
            var success = await StartWorkoutService.DoStartWorkout(
                    workout, context, WaitForConsoleReady)
                .ConfigureAwait(false);

            if (success)
            {
                // Closes this screen only after a successful start; on failure it stays open and
                // the error is just logged.
                DoClose();
                return;
            }
            Log.Error(LogTag, "Could not begin RDM demo workout.");
        }

        private void PromptExitDemoMode()
        {
            // Exiting is blocked while in DMK state, with a prompt of its own.
            if (IsInDmk)
            {
                Log.Trace(LogTag, "Can't exit demo mode while in DMK state.");

                PromptInsertDMKToExitRDM();

                return;
            }

            // Only the confirm path calls ExitDemoModePromptConfirmed; both button labels are
            // uppercased first.
            this.ShowSimpleConfirmationDialog(
                AppStrings.retail_demo_mode_exit_prompt_title,
                AppStrings.retail_demo_mode_exit_prompt_message,
                ExitDemoModePromptConfirmed,
                AppStrings.retail_demo_mode_exit_prompt_cancel.ToUpper(),
                AppStrings.retail_demo_mode_exit_prompt_accept.ToUpper());
        }

        private void ExitDemoModePromptConfirmed()
        {
            // Guards against a second confirmation, or one arriving after disposal, starting
            // another exit.
            if (isNavigatingAway || isDisposed)
            {
                return;
            }

            // Set before any navigation and never cleared here, so this view model performs the
            // exit at most once.
            isNavigatingAway = true;

            // Demo mode is turned off before navigating, so the next screen no longer sees the
            // device as in demo mode.
            DemoMode1Service?.DisableDemoMode();

            Log.Trace(LogTag, "Retail Demo Mode exit confirmed.");

            // On a first run or with no network connection, FirstRun is forced true and onboarding
            // starts at the welcome screen; otherwise navigation is hard-reset.
            if (wolfTrackingService.FirstRun
                || !Plugin.Connectivity.CrossConnectivity.Current.IsConnected)
            {
                wolfTrackingService.FirstRun = true;

                this.GoToViewModelAndClearNavStack<Wolf.Core.ViewModels.Onboarding.WelcomeViewModel>();
            }
            else
            {
                HardResetNavigation();
            }
        }

        /// <summary>
        /// Supplies the retail video screen for the inherited base's navigation, clearing the
        /// stack.
        /// </summary>
        protected override void NavigateToAppropriateVideoVM()
        {
            this.GoToViewModelAndClearNavStack<RetailDemoModeVideoViewModel>();
        }
    }
}
