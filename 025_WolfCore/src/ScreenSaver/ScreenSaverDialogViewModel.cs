/*
 * Drives a screen-saver dialog that cycles through five positions every 30 seconds and five images
 * every 120 seconds, using timing values supplied to the base class. It closes itself when
 * touched, when the console's safety key state changes, or when a workout starts. Closing notifies
 * the screen-saver handler, then closes the dialog and disposes, which also ends the console-state
 * subscription.
 */
using System;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.Extensions;
using Wolf.Core.Services;

namespace Wolf.Core.ScreenSaver
{
    public partial class ScreenSaverDialogViewModel: BaseSwappingBackgroundViewModel
    {
        private IDisposable consoleStateSub;

        protected override int SecondsBetweenPositionMoves => 30;

        protected override int SecondsBetweenImageChanges => 120;

        protected override int NumPositions  => 5;

        protected override int NumImages => 5;
        /// <summary>
        /// A new command instance is created on each read of the property.
        /// </summary>
        public ICommand ScreenTouched => new MvxCommand(DoScreenTouched);

        IScreenSaverHandler screenSaverHandler;

        public INC<int> CurrentImageIndex = new NC<int>();
        public readonly INC<int> CurrentPositionIndex = new NC<int>(0);

        public ScreenSaverDialogViewModel(ILocalSettings localSettings, IScreenSaverHandler screenSaverHandler) : base(localSettings)
        {
            this.screenSaverHandler = screenSaverHandler;

            // StartingIndex comes from the base class; NextImage then advances from this value.
            CurrentImageIndex.Value = StartingIndex;
            // Stays null when there are no settings or no console, so no state-triggered close
            // happens; Dispose tolerates the null.
            consoleStateSub = localSettings?.Console?.WhenStateChanged.Subscribe(ConsoleStateChanged);
        }

        private void ConsoleStateChanged(Shire.Core.FitPro.Console.StateChange state)
        {
            if (KeyInsertedOrRemoved(state) || WorkoutEntered(state))
            {
                DoScreenTouched();
            }
        }

        /// <summary>
        /// The console went into a running workout.
        /// </summary>
        private bool WorkoutEntered(Shire.Core.FitPro.Console.StateChange state)
        {
            // True only on the transition from a non-running to a running state; staying in a
            // running state does not fire again.
            return !state.Old.IsRunningState() && state.Current.IsRunningState();
        }

        private bool KeyInsertedOrRemoved(Shire.Core.FitPro.Console.StateChange state)
        {
            // Any change to or from the safety-key-inserted, safety-key-removed or Dmk state
            // counts as a reason to dismiss the screen saver.
            if (state.ChangedToOrFromState(Pelrenia.Core.Console.ConsoleState.SafetyKeyInserted, Pelrenia.Core.Console.ConsoleState.SafetyKeyRemoved, Pelrenia.Core.Console.ConsoleState.Dmk))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    
        public override void Dispose()
        {
            base.Dispose();
            consoleStateSub?.Dispose();
        }

        protected override void NextPosition()
        {
            var index = CurrentPositionIndex.Value;
            index++;
            // Wraps to the first position; for example 4 becomes 5, which equals NumPositions, so
            // the index resets to 0.
            if (index == NumPositions)
            {
                index = 0;
            }
            CurrentPositionIndex.Value = index;
        }

        protected override void NextImage()
        {
            var index = CurrentImageIndex.Value;
            index++;
            // Same wrap as positions: with NumImages of 5, index 4 advances to 5 and resets to 0.
            if (index == NumImages)
            {
                index = 0;
            }
            CurrentImageIndex.Value = index;
        }

        private void DoScreenTouched()
        {
            screenSaverHandler?.Touched();
            DoClose();
            // Disposing here drops the console subscription, so later state changes cannot trigger
            // a second close.
            Dispose();
        }
    }
}
