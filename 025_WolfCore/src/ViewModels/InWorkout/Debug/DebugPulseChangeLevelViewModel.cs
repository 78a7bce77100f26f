/*
 * Drives a debug panel for pulse-based level changes during a workout. On construction it turns on
 * scaling debug output in the running workout's control adapter, when that adapter supports
 * scaling. It then routes each reported (metric type, text) pair into one of three bound text
 * fields. The buttons call the workout's change-level scale up or down, inject scale steps or a
 * pause trigger into the active pulse service, or hide the panel through the feature service.
 * Dispose turns the debug output off again and ends the subscription, so the constructor's setup
 * and Dispose must stay paired.
 */
using System;
using System.Windows.Input;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Newtonsoft.Json.Linq;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Services.Pulse;
using Pelrenia.Core;
using Wolf.Core.Services;
using Shire.Core.Util;
using Shire.Core.FitPro.Console;
namespace Wolf.Core.ViewModels.InWorkout.Debug
{
    public class DebugPulseChangeLevelViewModel : BaseViewModel
    {
        private readonly IWorkoutFeatureService workoutFeatureService;
        private readonly IActivePulseService activePulseService;

        private IDisposable SubDebugScaleLevels;
        private IDisposable workoutLevelChangedSub;

        public readonly INC<string> ScaleLevels1 = new NC<string>();
        public readonly INC<string> ScaleLevels2 = new NC<string>();
        public readonly INC<string> MaxText = new NC<string>();

        public ICommand ScaleUp => new MvxCommand(DoScaleUp);

        public ICommand ScaleDown => new MvxCommand(DoScaleDown);

        public ICommand CloseDebugView => new MvxCommand(DoCloseDebugView);

        public ICommand Plus2 => new MvxCommand(DoPlus2);

        public ICommand Plus1 => new MvxCommand(DoPlus1);

        public ICommand Minus2 => new MvxCommand(DoMinus2);

        public ICommand Minus1 => new MvxCommand(DoMinus1);

        public ICommand SiderailTrigger => new MvxCommand(DoSiderailTrigger);

        private readonly string payloadAnalysisData = "analysisData";
        private readonly string payloadMessage = "message";

        public DebugPulseChangeLevelViewModel(
            ILocalSettings localSettings,
            IWorkoutFeatureService workoutFeatureService,
            IActivePulseService activePulseService
            )
            : base(localSettings)
        {
            this.workoutFeatureService = workoutFeatureService;
            this.activePulseService = activePulseService;

            // The container, runner or adapter may be missing, or the adapter may not support
            // scaling; then no debug feed is wired and the three texts stay empty.
            var scaleControl = workoutSettings.WorkoutContainer?.WorkoutRunner?.ControlAdapter as IScalingControlAdapter;
            if (scaleControl != null)
            {
                scaleControl.EnableScalingDebug = true;
                // Kept so Dispose can end the feed.
                SubDebugScaleLevels = scaleControl.DebugScaleLevels.Subscribe(x =>
                {
                    // Resistance, gear and rpm share the first text, grade has the second, and a
                    // None type carries the max text; any other metric type is ignored.
                    if (x.Item1 == MetricChange.MetricType.Resistance || x.Item1 == MetricChange.MetricType.Gear || x.Item1 == MetricChange.MetricType.Rpm)
                    {
                        ScaleLevels1.Value = x.Item2;
                    }
                    else if (x.Item1 == MetricChange.MetricType.Grade)
                    {
                        ScaleLevels2.Value = x.Item2;
                    }
                    else if (x.Item1 == MetricChange.MetricType.None)
                    {
                        MaxText.Value = x.Item2;
                    }
                });
            }

            // These resets run after Subscribe, so a value the adapter pushed synchronously during
            // Subscribe would be overwritten with an empty string here.
            ScaleLevels1.Value = "";
            ScaleLevels2.Value = "";
            MaxText.Value = "";
		}

		void DoScaleUp()
        {
            // Unlike the constructor, this dereferences the container and runner directly, so it
            // assumes a workout is running.
            workoutSettings.WorkoutContainer.WorkoutRunner.WorkoutChangeLevel.ScaleUp();
        }

        void DoScaleDown()
        {
            workoutSettings.WorkoutContainer.WorkoutRunner.WorkoutChangeLevel.ScaleDown();
        }

        void DoCloseDebugView()
        {
            // Closing works only through this feature flag; the view model does not dispose itself
            // here.
            workoutFeatureService.ShowDebugPulseChangeLevelView = false; 
        }

        void DoPlus2()
        {
            // The four injection commands differ only in the level they pass to the pulse service.
            activePulseService.InjectScale(ActivePulseService.InjectScaleLevel.Plus2);
        }

        void DoPlus1()
        {
            activePulseService.InjectScale(ActivePulseService.InjectScaleLevel.Plus1);

        }

        void DoMinus2()
        {
            activePulseService.InjectScale(ActivePulseService.InjectScaleLevel.Minus2);

        }

        void DoMinus1()
        {
            activePulseService.InjectScale(ActivePulseService.InjectScaleLevel.Minus1);
        }

        void DoSiderailTrigger()
        {
            activePulseService.InjectTriggerPause();
        }

        public override void Dispose()
        {
            // The adapter is looked up again rather than cached, so the debug flag is cleared on
            // the current runner's adapter.
            base.Dispose();

            // Suppress scaling debug logging
            var scaleControl = workoutSettings.WorkoutContainer?.WorkoutRunner?.ControlAdapter as IScalingControlAdapter;
            if (scaleControl != null)
            {
                scaleControl.EnableScalingDebug = false;
            }

            // Nulling each field after disposing it makes a repeated Dispose call harmless for
            // these subscriptions.
            SubDebugScaleLevels?.Dispose();
            SubDebugScaleLevels = null;

            workoutLevelChangedSub?.Dispose();
            workoutLevelChangedSub = null;
        }
    }
}
