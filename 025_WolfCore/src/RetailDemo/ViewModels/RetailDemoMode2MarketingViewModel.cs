/*
 * Presents the retail demo's marketing screen. At construction it picks the marketing features for
 * the current console type and copies their titles and bodies into bindable lists. Init then fills
 * the image lists and the screensaver video path from the navigation object, and OnViewShown
 * chooses the header scaling and scroll styling for the console. The button and menu commands hand
 * control to the owning IDelegate (repeat a workout, return to the screensaver, read the
 * screensaver volume) or to the demo mode service, and they close the screen once the action
 * succeeds. The screen is also the delegate of the volume dialog it opens, and it forwards the
 * saved volume to its own IDelegate.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Wolf.Core.DemoMode;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using Pelrenia.Core;
using System.Collections.Generic;

namespace Wolf.Core.RetailDemo.ViewModels
{
    public class RetailDemoMode2MarketingViewModel :
        BaseViewModel,
        RetailDemoModeScreensaverVolumeControlDialogViewModel.IDelegate
    {
        /// <summary>
        /// Navigation payload carrying the asset paths that Init copies into the bindable lists;
        /// every property is copied as given, nulls included.
        /// </summary>
        public class NavObject
        {
            public string ImagePathMarketingHeader { get; set; }
            public string ImagePathFeature1 { get; set; }
            public string ImagePathFeature2 { get; set; }
            public string ImagePathFeature3 { get; set; }
            public string ImagePathFeature4 { get; set; }
            public string ImagePathTrainers { get; set; }
            public string ImagePathWorkoutTypes { get; set; }
            public string VideoPathScreenSaver { get; set; }
        }

        /// <summary>
        /// Supplied by whoever creates this view model; the workout and screensaver commands leave
        /// the screen through it, and it holds the stored screensaver volume.
        /// </summary>
        public interface IDelegate
        {
            Task<bool> RepeatWorkout();
            void ReturnToScreensaver();
            float GetScreensaverVolume();
            void SetScreensaverVolume(float volume);
        }

        protected string LogTag => nameof(RetailDemoMode2MarketingViewModel);

        public ICommand StartWorkoutButtonTap { get; }
        public ICommand ScreensaverVolumeMenuItemTap { get; }
        public ICommand ReturnToScreensaverMenuItemTap { get; }
        public ICommand ExitDemoModeMenuItemTap { get; }

        private readonly IDemoModeService demoModeService;

        private bool isNavigatingAway;

        /// <summary>
        /// Each image list is filled only by Init, so it stays empty until Init runs; each call
        /// adds four entries to ImagePathsFeatures and one to each of the others.
        /// </summary>
        public readonly INCList<string> ImagePathsMarketingHeader = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsFeatures = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsTrainers = new NCList<string>(new List<string>());
        public readonly INCList<string> ImagePathsWorkoutTypes = new NCList<string>(new List<string>());


        /// <summary>
        /// Filled in the constructor in the same order as MarketingFeatures, so index i of
        /// FeatureTitles and of FeatureBodies belongs to the same feature.
        /// </summary>
        public readonly INCList<string> FeatureTitles = new NCList<string>(new List<string>());
        public readonly INCList<string> FeatureBodies = new NCList<string>(new List<string>());

        /// <summary>
        /// Both flags start as null and are set to true only after their lists have been filled, so
        /// the view has a point at which to read them.
        /// </summary>
        public readonly INC<bool?> FinishedUpdatingFeatureText = new NC<bool?>(null);
        public readonly INC<bool?> FinishedAddingMarketingFeatures = new NC<bool?>(null);

        /// <summary>
        /// Stays FitCenter unless OnViewShown finds the console type in
        /// consoleTypeBackgroundImageScaleType.
        /// </summary>
        public readonly INC<ImageScaleType> HeaderBackgroundImageScaleType = new NC<ImageScaleType>(ImageScaleType.FitCenter);

        public readonly INC<bool> DarkScrollForBenefitsText = new NC<bool>();

        public readonly INC<string> VideoPathScreenSaver = new NC<string>();

        public List<DemoModeMarketingFeature> MarketingFeatures = new List<DemoModeMarketingFeature>();

        /// <summary>
        /// Consoles not listed here keep the FitCenter default.
        /// </summary>
        private readonly IDictionary<ConsoleType, ImageScaleType> consoleTypeBackgroundImageScaleType = new Dictionary<ConsoleType, ImageScaleType>
        {
            { ConsoleType.Android_GM, ImageScaleType.FitCenter },
            { ConsoleType.Android_GS, ImageScaleType.FitCenter},
            { ConsoleType.Android_ICON, ImageScaleType.FitCenter},
            { ConsoleType.Android_EXP, ImageScaleType.FitCenter},
            { ConsoleType.Android_EXP2, ImageScaleType.CenterCrop},
            { ConsoleType.Android_VIBE, ImageScaleType.CenterCrop},
            { ConsoleType.Android_VIBE2, ImageScaleType.CenterCrop},
            { ConsoleType.Android_STRIDE_P20, ImageScaleType.CenterCrop},
            { ConsoleType.Android_POLARIS_MISSION_AZ, ImageScaleType.FitEnd},
            { ConsoleType.Android_STRENGTH_MIRROR, ImageScaleType.CenterCrop}
        };

        private IDelegate Delegate { get; }
        /// <summary>
        /// True when the base check says so or when the physical console reports the strength
        /// mirror machine type.
        /// </summary>
        public bool IsStrengthMirror => base.IsStrengthMirror || CurrentConsoleType == ConsoleType.Android_STRENGTH_MIRROR;
        /// <summary>
        /// Falls back to NoLiveFitnessAccessory when there is no physical console or it has no
        /// console info; that fallback also selects the four-feature list in
        /// CreateMarketingFeaturesList.
        /// </summary>
        public ConsoleType CurrentConsoleType => currentConsoleService.PhysicalConsole?.ConsoleInfo?.MachineType ?? ConsoleType.NoLiveFitnessAccessory;

        public RetailDemoMode2MarketingViewModel(ILocalSettings localSettings,
                                                 IDemoModeService demoModeService,
                                                 IDelegate vmDelegate)
            : base(localSettings)
        {
            // Features are built before their text is copied, because
            // UpdateMarketingFeaturesTitlesAndBodies reads MarketingFeatures.
            // RegisterChangeHandlers sits in finally so it runs even if setup throws.
            try
            {
                this.demoModeService = demoModeService;

                Delegate = vmDelegate;

                CreateMarketingFeaturesList();
                UpdateMarketingFeaturesTitlesAndBodies();

                StartWorkoutButtonTap = new MvxCommand(StartWorkout);
                ScreensaverVolumeMenuItemTap = new MvxCommand(ShowScreensaverVolumeDialog);
                ReturnToScreensaverMenuItemTap = new MvxCommand(ReturnToScreensaver);
                ExitDemoModeMenuItemTap = new MvxCommand(ExitDemoMode);
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // Example: an EXP2 console maps to CenterCrop, while a console type missing from the
            // map leaves the header on FitCenter.
            if (consoleTypeBackgroundImageScaleType.ContainsKey(CurrentConsoleType))
                HeaderBackgroundImageScaleType.Value = consoleTypeBackgroundImageScaleType[CurrentConsoleType];
            
            // Only these six console types get the dark scroll styling; all others keep the false
            // default.
            if (CurrentConsoleType == ConsoleType.Android_POLARIS_MISSION_AZ || CurrentConsoleType == ConsoleType.Android_EXP2 || CurrentConsoleType == ConsoleType.Android_STRIDE_P20 || CurrentConsoleType == ConsoleType.Android_STRENGTH_MIRROR || CurrentConsoleType == ConsoleType.Android_GM || CurrentConsoleType == ConsoleType.Android_GS)
                DarkScrollForBenefitsText.Value = true;
        }

        public void Init(NavObject nav)
        {
            // Entries are appended to whatever the lists already hold, so a second call adds a
            // second set rather than replacing the first.
            ImagePathsMarketingHeader.Value.Add(nav.ImagePathMarketingHeader);
            ImagePathsFeatures.Value.Add(nav.ImagePathFeature1);
            ImagePathsFeatures.Value.Add(nav.ImagePathFeature2);
            ImagePathsFeatures.Value.Add(nav.ImagePathFeature3);
            ImagePathsFeatures.Value.Add(nav.ImagePathFeature4);
            ImagePathsTrainers.Value.Add(nav.ImagePathTrainers);
            ImagePathsWorkoutTypes.Value.Add(nav.ImagePathWorkoutTypes);

            VideoPathScreenSaver.Value = nav.VideoPathScreenSaver;
        }


        private void CreateMarketingFeaturesList()
        {
            // The strength mirror shows three features, with WorkoutYourWay in the second slot.
            // Every other console, including the NoLiveFitnessAccessory fallback, shows four, with
            // YourPerfectWorkout and GetRewarded.
            if (CurrentConsoleType == ConsoleType.Android_STRENGTH_MIRROR)
            {
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.TrainWithTheBest, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.WorkoutYourWay, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.JoinTheCommunity, CurrentConsoleType));
            }
            else
            {
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.TrainWithTheBest, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.YourPerfectWorkout, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.JoinTheCommunity, CurrentConsoleType));
                MarketingFeatures.Add(new DemoModeMarketingFeature(DemoModeMarketingFeature.FeatureType.GetRewarded, CurrentConsoleType));
            }

            FinishedAddingMarketingFeatures.Value = true;
        }

        private void UpdateMarketingFeaturesTitlesAndBodies()
        {
            foreach (var marketingFeature in MarketingFeatures)
            {
                FeatureTitles.Value.Add(marketingFeature.Title);
                FeatureBodies.Value.Add(marketingFeature.Body);
            }
            FinishedUpdatingFeatureText.Value = true;
        }

        private void StartWorkout()
        {
            // The delegate call runs on a thread-pool task, so the command returns at once. The
            // screen closes only if RepeatWorkout reports that a workout started; otherwise it
            // stays open.
            Task.Run(async () =>
            {
                var workoutWasStarted = await Delegate.RepeatWorkout();

                if (workoutWasStarted)
                    DoClose();
            });
        }

        private void ReturnToScreensaver()
        {
            // The delegate is told first, then the screen closes.
            Delegate.ReturnToScreensaver();
            DoClose();
        }

        private void ShowScreensaverVolumeDialog()
        {
            // Passing this as the dialog's Delegate means that closing the dialog calls
            // TrySaveVolume here. The screensaver video also serves as the sample audio, and the
            // starting volume comes from the stored screensaver volume.
            ShowDialog<RetailDemoModeScreensaverVolumeControlDialogViewModel>(null,
                                                                              modal: true,
                                                                              arbitraryData: new RetailDemoModeScreensaverVolumeControlDialogViewModel.NavObject
                                                                              {
                                                                                  Delegate = this,
                                                                                  SampleAudioPath = VideoPathScreenSaver.Value,
                                                                                  InitialVolume = Delegate.GetScreensaverVolume()
                                                                              });
        }

        private void ExitDemoMode()
        {
            // Runs on a thread-pool task. DoClose is reached only after ExitDemoModeAsync
            // completes, and a cancelled exit is swallowed, which leaves the screen open.
            Task.Run(async () =>
            {
                try
                {
                    await demoModeService.ExitDemoModeAsync();

                    DoClose();
                }
                catch (TaskCanceledException)
                {
                    return;
                }
            });
        }

        /// <summary>
        /// Called by the volume dialog when it closes; the value is handed unchanged to this
        /// screen's delegate to be stored.
        /// </summary>
        public void TrySaveVolume(float volume)
        {
            Delegate.SetScreensaverVolume(volume);
        }
    }
}
