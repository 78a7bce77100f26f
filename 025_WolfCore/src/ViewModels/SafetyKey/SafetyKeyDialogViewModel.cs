/*
 * Runs the safety key dialog, which stays open only while the console is paused, counting down or
 * in the Dmk state. It closes as soon as the console leaves those states, or at once if it is not
 * in one of them when shown. On built-in consoles it also counts down 300 seconds, then hides the
 * countdown and dims the screen to 0.1. The base class moves the picture and swaps the image, and
 * the overrides here cycle their indices through 5 values.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Equipment.DataObjects;
using Wolf.Core.Interfaces;
using Wolf.Core.Services;
using Pelrenia.Core.Console;

namespace Wolf.Core.ViewModels.SafetyKey
{
    public class SafetyKeyDialogViewModel : BaseSwappingBackgroundViewModel
    {
        /// <summary>
        /// Reads the base data as the typed initialization; any other object there yields null.
        /// </summary>
        public SafetyKeyDialogInitialization ArbitraryData
        {
            get { return base.ArbitraryData as SafetyKeyDialogInitialization; }
            set { base.ArbitraryData = value; }
        }
        const int CountdownSeconds = 300;

        protected override int SecondsBetweenPositionMoves => 60;
        protected override int SecondsBetweenImageChanges => 120;
        protected override int NumImages => 5;
        protected override int NumPositions => 5;

        protected IDisposable dmkReplacedSub;
        private IDisposable countdownSub;
        private IScreenBrightness screenBrightness;
        /// <summary>
        /// Is false when no initialization data was given.
        /// </summary>
        public bool DismissVisible => ArbitraryData?.DisplayDismiss ?? false;

        /// <summary>
        /// The dismiss button (when the dialog offers it): the dialog closes as when the key is back,
        /// the screen at full brightness again.
        /// </summary>
        public MvvmCross.Core.ViewModels.IMvxCommand Dismiss => new MvvmCross.Core.ViewModels.MvxCommand(() =>
        {
            screenBrightness?.SetBrightness(1.0f);
            Cleanup();
            DoClose();
        });

        public readonly INC<int> SecondsRemaining = new NC<int>(CountdownSeconds);
        public readonly INC<bool> CountdownVisible = new NC<bool>();
        public readonly INC<int> CurrentImageIndex = new NC<int>();
        public readonly INC<int> CurrentPositionIndex = new NC<int>(0);

        public SafetyKeyDialogViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            // The image cycle starts at the base class's StartingIndex.
            CurrentImageIndex.Value = StartingIndex;
        }

        public override async System.Threading.Tasks.Task OnViewShown()
        {
            localSettings.LastObservedTouch = DateTime.Now;

            await base.OnViewShown();
            await Task.Run(() =>
            {
                var state = localSettings.Console?.LatestBasicInfo?.CurrentState;

                // A null state, when the console or its info is missing, is none of the three, so
                // the dialog closes at once.
                if (state != ConsoleState.Paused && state != ConsoleState.Countdown && state != ConsoleState.Dmk)
                {
                    DmkReplaced();
                    return;
                }

   
                // Reaching here means the state was non-null, so Console exists. Take(1) makes
                // only the first change out of the three states close the dialog.
                dmkReplacedSub = localSettings.Console.WhenStateChanged
                                                      .Where(x=>!x.ChangedToState(ConsoleState.Paused,ConsoleState.Countdown,ConsoleState.Dmk))
                                                      .Take(1)
                                                      .Subscribe(x => DmkReplaced());

                if (localSettings.IsBuiltIn)
                {
                    SetupCountdown();
                    CountdownVisible.Value = true;
                    // The brightness service is resolved only on built-in consoles, so elsewhere
                    // every SetBrightness call is skipped by the null check.
                    Mvx.TryResolve(out screenBrightness);
                }
            });


        }

        protected override void NextPosition()
        {
            var current = CurrentPositionIndex.Value;
            current++;
            // Wraps at NumPositions: with 5 positions, index 4 goes back to 0.
            if (current == NumPositions)
                current = 0;
            CurrentPositionIndex.Value = current;
        }

        protected override void NextImage()
        {
            var current = CurrentImageIndex.Value;
            current++;
            // Wraps the same way at NumImages: index 4 goes back to 0.
            if (current == NumImages)
                current = 0;
            CurrentImageIndex.Value = current;
        }

        protected virtual void DmkReplaced()
        {
            // Restores full brightness in case the countdown had dimmed the screen.
            screenBrightness?.SetBrightness(1.0f);
            Cleanup();
            DoClose();
        }

        protected override void Cleanup()
        {
            // The base cleanup runs first, then both subscriptions are disposed, so no state
            // change or tick fires after closing.
            base.Cleanup();
            dmkReplacedSub?.Dispose();
            countdownSub?.Dispose();
        }

        private void SetupCountdown()
        {
            countdownSub?.Dispose();
            // The filter stops decrementing at 0. Starting from 300, the 300th tick reaches 0 and
            // dims the screen, and later ticks are dropped.
            countdownSub = Observable.Interval(TimeSpan.FromSeconds(1), intervalScheduler)
                                     .Where(x => SecondsRemaining.Value > 0)
                                     .Subscribe(x => 
            {
                SecondsRemaining.Value--;
                if (SecondsRemaining.Value <= 0)
                {
                    CountdownVisible.Value = false;
                    screenBrightness?.SetBrightness(.1f);
                }
            });
        }


    }

    /// <summary>
    /// Holds the data given to the safety key dialog; DisplayDismiss decides whether the dismiss
    /// button is shown.
    /// </summary>
    public class SafetyKeyDialogInitialization
    {
        public SafetyKeyDialogInitialization(bool displayDismiss, bool wasShowingScreenSaver = false)
        {
            DisplayDismiss = displayDismiss;
            WasShowingScreenSaver = wasShowingScreenSaver;
        }
        public bool DisplayDismiss { get; private set; }
        public bool WasShowingScreenSaver { get; private set; }
    }
}
