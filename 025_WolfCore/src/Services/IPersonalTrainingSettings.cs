/*
 * Declares personal training settings: Active Pulse and Smart Adjust flags and listeners for their
 * changes on a workout feature service. It also has observables for refreshed user settings and
 * Active Pulse changes, and a refresh that is forced by default.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.Services;
using Shire.Core.Services.Update;
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IPersonalTrainingSettings
    {
        bool ActivePulseEnabled { get; set; }
        bool SmartAdjustEnabled { get; set; }
        void ListenForSmartAdjustEnabledChanges(IWorkoutFeatureService workoutFeatureService);
        void ListenForActivePulseEnabledChanges(IWorkoutFeatureService workoutFeatureService);
        IObservable<UserSettings> UserSettingsRefreshed { get; }
        IObservable<bool> WhenActivePulseEnabledChanged { get; }
        /// <summary>
        /// Has the System.Timers Elapsed handler shape, so it can be attached to a timer directly.
        /// </summary>
        void UpdateUserSettings(object source, System.Timers.ElapsedEventArgs e);
        Task RefreshUserSettings(bool force = true);
    }
}
