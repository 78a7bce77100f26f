/*
 * Shows heart-rate debug text during a workout. When developer settings turn on HR debug info, it
 * subscribes to suggested workout level changes and writes the change amount and its reasons into
 * bindable text fields. On each HR data update it shows the current scale and, when the reported
 * bpm is zero or below, a zero-HR warning that clears itself after ten seconds. The subscription
 * is made in the constructor and released in Dispose, next to the base change-handler registration
 * and unregistration.
 */
using System;
using MvvmCross;
using MvvmCross.FieldBinding;
using Wolf.Core.Services;

using System.Reactive.Linq;
using Wolf.Core.Services.Charts;
using Wolf.Core.Models;

using Shire.Core.Services;
using Shire.Core.Services.Playback.ChangeLevel;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using fenreVio.Logger;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public class HRZoneDebugViewModel : HRZoneUpdatingBaseViewModel
    {
        private IDisposable workoutLevelChangedSub;
        private CancellationTokenSource zeroHRCts;
        public HRZoneDebugViewModel(
            ILocalSettings settings, 
            IHRTrainingService hrTrainingService, 
            IWorkoutFeatureService workoutFeatureService,
            IDeveloperSettings developerSettings,
            IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService
            ) : base(settings, hrTrainingService, workoutFeatureService, hrZoneUpdatingAnalyticsService)
        {
            // The try/finally makes RegisterChangeHandlers run even if building the subscription
            // throws.
            try
            {
                if (developerSettings != null && developerSettings.ShowHRDebugInfo)
                {
                    // Any null link in this chain leaves the field null, which Dispose tolerates
                    // through its null-conditional call.
                    this.workoutLevelChangedSub = workoutSettings?.WorkoutContainer?.WorkoutRunner?.HRTrainingService?.WhenSuggestedLevelChanged?.Subscribe(OnWorkoutLevelChanged);
                }
            }
            finally
            {
                this.RegisterChangeHandlers();

            }
        }
        
        

        private void OnWorkoutLevelChanged(WorkoutLevelUpdate levelUpdate)
        {
            // A null update is ignored, so the previous scaling and reason text stay on screen.
            if (levelUpdate == null) return;

            ScalingText.Value = $"Scaling: {levelUpdate.Change}";

            // Each entry is appended as "key : value| |" after the "Reason: |" prefix; one entry
            // Hr with value 150 gives "Reason: |Hr : 150| |", and a null value prints as "no
            // value".
            var reasonStringBuilder = new System.Text.StringBuilder("Reason: |");
            foreach (var reasonEntry in levelUpdate.ReasonForChange)
            {
                reasonStringBuilder.Append(reasonEntry.Key);
                reasonStringBuilder.Append(" : ");
                reasonStringBuilder.Append(reasonEntry.Value?.ToString() ?? "no value");
                reasonStringBuilder.Append("| |");
            }

            ReasonText.Value = reasonStringBuilder.ToString();
        }
        
        
        public INC<string> ScalingText = new NC<string>();
        public INC<string> CurrentScaleText = new NC<string>();
        public INC<string> ZeroHRWarningText = new NC<string>();
        public INC<string> ReasonText = new NC<string>();
        
        
        
        public override void Dispose()
        {
            base.Dispose();
            
            this.workoutLevelChangedSub?.Dispose();
            this.workoutLevelChangedSub = null;
            this.UnregisterChangeHandlers();
        }
        
        protected override async Task OnHRDataUpdated(HRZoneUpdate zoneUpdate)
        {
            // With a null update the whole conditional expression is null, so the text reads "Curr
            // Scale: Error".
            CurrentScaleText.Value = "Curr Scale: " + (zoneUpdate?.CurrScale.ToString() ?? "Error");
            
            if (zoneUpdate != null && zoneUpdate.CurrentBpm <= 0)
            {
                // Each new zero reading cancels the pending clear from the previous one and starts
                // a fresh ten-second delay, so the warning stays until ten seconds after the last
                // zero reading.
                this.zeroHRCts?.Cancel();
                this.zeroHRCts = new CancellationTokenSource();
                ZeroHRWarningText.Value = $"Zero HR at {zoneUpdate.CurrentAt.Minutes}:{zoneUpdate.CurrentAt.Seconds}";
                try
                {
                    // A cancelled delay lands in the empty catch, so the older call ends without
                    // blanking the newer warning.
                    await Task.Delay(TimeSpan.FromSeconds(10), this.zeroHRCts.Token);
                    ZeroHRWarningText.Value = String.Empty;
                }
                catch (OperationCanceledException) { }
            }
        }
    }
}
