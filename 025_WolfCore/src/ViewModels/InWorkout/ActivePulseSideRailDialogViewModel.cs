/*
 * Runs a 30-second countdown dialog that asks whether to pause the workout. Each notification from
 * the current-time observable counts as one second, and the remaining time is shown as m:ss in
 * TimerString. When the countdown reaches zero, the dialog closes the same way as the smart-adjust
 * choice. Choosing to continue with ActivePulse first calls SiderailContinue on the HR training
 * service, then closes. Every exit path, and Dispose, drops the time subscription through CleanUp.
 */
namespace Wolf.Core.ViewModels.InWorkout
{
    using System;
    using System.Windows.Input;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.FieldBinding;
    using Shire.Core.Services;
    using Shire.Core.Util.Extensions;
    using Pelrenia.Core;
    using Pelrenia.Core.Util;
    using Wolf.Core.Resources;
    using Wolf.Core.Services;

    public class ActivePulseSideRailDialogViewModel : MaxWorkoutTimeWarningViewModel
    {
        #region Constants

        /// <summary>
        /// The colon is escaped because TimeSpan custom formats treat it as a literal only when
        /// escaped; thirty seconds renders as "0:30".
        /// </summary>
        private const string timeFormat = "m\\:ss";
        private readonly IHRTrainingService hrTrainingService;
        private const int countdownSeconds = 30;

        #endregion Constants

        #region Commands

        public ICommand ContinueWithSmartAdjust => new MvxCommand(DoContinueWithSmartAdjust);

        public ICommand ContinueWithActivePulse => new MvxCommand(DoContinueWithActivePulse);

        #endregion Commands

        #region Fields

        private IDisposable? whenTimeChangedSub;

        private TimeSpan timeLeftUntilPause = TimeSpan.FromSeconds(countdownSeconds);

        #endregion Fields

        #region Constructors

        public ActivePulseSideRailDialogViewModel(
            ILocalSettings localSettings,
            IHRTrainingService hrTrainingService,
            ICurrentConsoleService currentConsoleService) : base(localSettings, currentConsoleService)
        {
            RegisterChangeHandlers();

            this.hrTrainingService = hrTrainingService;

            // The subscription is made only after hrTrainingService is assigned. The payload of
            // each notification is ignored, because every notification is treated as one elapsed
            // second.
            this.whenTimeChangedSub = this.facadeFactoryDependencies.CurrentTimeFacade.ObserveCurrentTimeChanges().SubscribeWithErrorLogging(this.OnTimeTimeChanged);

            // Shows the full "0:30" before the first tick arrives.
            this.TimerString.Value = TimeSpan.FromSeconds(countdownSeconds).ToString(ActivePulseSideRailDialogViewModel.timeFormat);
        }

        #endregion Constructors

        #region Properties

        public override string Title => AppStrings.pause_workout_question;

        public override string Subtitle => AppStrings.activepulse_side_rail_explanation;

        public string TurnOffActivePulseText => AppStrings.activepulse_turn_off.ToUpper();

        public string ContinueWithActivePulseButtonText => AppStrings.activepulse_continue.ToUpper();

        public INC<string> TimerString = new NC<string>();

        #endregion Properties

        #region Private Methods

        /// <summary>
        /// Trace: starting at 30s, the first tick leaves 29s ("0:29"), and the thirtieth tick
        /// reaches exactly zero and closes the dialog. CleanUp then disposes the subscription, so
        /// no further ticks drive the value negative.
        /// </summary>
        private void OnTimeTimeChanged(FitnessValueChange<int> metricChange)
        {
            this.timeLeftUntilPause = this.timeLeftUntilPause.Subtract(TimeSpan.FromSeconds(1));

            this.TimerString.Value = this.timeLeftUntilPause.ToString(ActivePulseSideRailDialogViewModel.timeFormat);

            if (this.timeLeftUntilPause.Equals(TimeSpan.Zero))
            {
                this.DoContinueWithSmartAdjust();
            }
        }

        private void DoContinueWithActivePulse()
        {
            this.hrTrainingService.SiderailContinue();
            this.CleanUp();
            this.Close(this);
        }

        /// <summary>
        /// Closes without telling hrTrainingService anything, unlike DoContinueWithActivePulse.
        /// </summary>
        private void DoContinueWithSmartAdjust()
        {
            this.CleanUp();
            this.Close(this);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.CleanUp();
            this.UnregisterChangeHandlers();
        }

        
        /// <summary>
        /// Nulling the field after disposing makes repeat calls (an exit path followed by Dispose)
        /// do nothing.
        /// </summary>
        private void CleanUp()
        {
            this.whenTimeChangedSub?.Dispose();
            this.whenTimeChangedSub = null;
        }

        #endregion Private Methods
    }
}
