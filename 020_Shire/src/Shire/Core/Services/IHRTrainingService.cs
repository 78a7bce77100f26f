/*
 * Heart-rate training during a workout. Start takes the console, the workout, its timestamped
 * heart-rate target zones and an activity guid, and Stop ends the session. Suggested level
 * changes, zone updates and side-rail detection are published through the three observables, and
 * SiderailContinue lets the caller respond to side rails. It also turns a BPM into an interpolated
 * zone value, computes default heart-rate settings, and picks the heart-rate test workout id for a
 * console type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.ConnectedApps.HealthKit;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.ChangeLevel;
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core;

namespace Shire.Core.Services
{
	public interface IHRTrainingService
	{
        IScalingControlAdapter ControlAdapter { set; }
        IObservable<WorkoutLevelUpdate> WhenSuggestedLevelChanged { get; }
		IObservable<HRZoneUpdate> WhenHRZoneDataChanged { get; }
        IObservable<bool> WhenSideRailsDetected { get; }
        int ZoneCount { get; }
        int SoftwareNumber { get; set; }

        void Start(FenreVioProConsole console, Workout workout, IReadOnlyList<Workout.TimestampedValue> hrTargetZones, string activityGuid);
        void Stop();
        string RetrieveHRTestWorkoutId(ConsoleType consoleType);
        Task<UserHeartRateSettings> CalculateDefaultHRSettings();
        double BpmToInterpolatedZone(double bpm);

		bool IsUsingMockDevice { get; set; }
        void SiderailContinue();
        ConsoleType ConsoleType { set; }
	}
}
