/*
 * Sets a goal page's bindable values to starting values: imperial units, a calories goal, "0.00"
 * and a time-based progress target of 3600. It then starts a task that posts an update to the main
 * thread every 100 ms. Each update adds 0.01 to a counter shared by the closures and steps the
 * percentage by 10. The task reaches the view model only through a weak reference.
 */
using System;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Core;
using Wolf.Core.Models;
using Wolf.Core.Services;
using System.Threading.Tasks;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class InWorkoutGoalViewModel : InWorkoutPageViewModel
    {
        IMvxMainThreadDispatcher dispatcher;

        public readonly INC<bool> IsMetric = new NC<bool>();
        public readonly INC<IGoalInfo> GoalInfo = new NC<IGoalInfo>();
        public readonly INC<string> CurrentGoalValue = new NC<string>();
        public readonly INC<GoalProgressType> ProgressType = new NC<GoalProgressType>();
        public readonly INC<double> ProgressTarget = new NC<double>();
        public readonly INC<double> ProgressPercentComplete = new NC<double>();

        public InWorkoutGoalViewModel(ILocalSettings localSettings, IMvxMainThreadDispatcher dispatch)
            : base(localSettings)
        {
            IsMetric.Value = false;
            GoalInfo.Value = new CaloriesGoalInfo();
            CurrentGoalValue.Value = "0.00";
            ProgressType.Value = GoalProgressType.Time;
            ProgressTarget.Value = 3600;
            ProgressPercentComplete.Value = 0;
            dispatcher = dispatch;

            double goalVal = 0;
            var self = new WeakReference<InWorkoutGoalViewModel>(this);
            // This loop holds the view model only weakly and ends once the view model has been
            // collected.
            new Task(async () =>
            {
                while (IsAlive(self))
                {
                    await Task.Delay(100);
                    dispatch.RequestMainThreadAction(() =>
                    {
                        InWorkoutGoalViewModel vm;
                        if (!self.TryGetTarget(out vm))
                            return;
                        // goalVal is a captured local, so every update adds to the same counter.
                        // It only changes on the main thread, so the updates do not race.
                        goalVal += 0.01;
                        vm.CurrentGoalValue.Value = goalVal.ToString("N2");
                        // The percentage wraps after reaching 100 rather than above it: 90 becomes
                        // 100, then 100 + 10 = 110 is over 100, so it resets to 0.
                        vm.ProgressPercentComplete.Value = vm.ProgressPercentComplete.Value + 10 > 100 ? 0 : vm.ProgressPercentComplete.Value + 10;
                    });
                }
            }).Start();
        }

        /// <summary>
        /// Because this method is static, the loop can call it without its closure capturing this,
        /// which would keep the view model alive and the loop running.
        /// </summary>
        private static bool IsAlive(WeakReference<InWorkoutGoalViewModel> reference)
        {
            InWorkoutGoalViewModel target;
            return reference.TryGetTarget(out target);
        }
    }
}
