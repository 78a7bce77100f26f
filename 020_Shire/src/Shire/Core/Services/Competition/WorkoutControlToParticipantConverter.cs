/*
 * Builds the trainer participant for a competition and fetches the trainer profile when the
 * workout metadata lacks it. For seconds-based workouts it turns the workout's control timeline
 * into a cumulative distance curve with one point per second. GetStatsFromSeconds picks which
 * control type drives the curve and how a control value becomes meters per second, and ControlOps
 * then walks the controls second by second.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.Util;
using Shire.Core.Util.Units;
using Pelrenia.Core.Util;

namespace Shire.Core.Services.Competition
{
    public class WorkoutControlToParticipantConverter : IWorkoutControlToParticipantConverter
    {
        public async System.Threading.Tasks.Task<CompetitionParticipant> Create(Workout workout, ICurrentConsoleService consoleService, IFenrevioApiService fenrevioApi)
        {
            // The fetched trainer is stored on the workout metadata, so later calls for the same
            // workout skip the request.
            if (workout.Metadata.Trainer == null)
            {
                workout.Metadata.Trainer = await Trainer.Get(fenrevioApi, workout.Metadata.TrainerId, force: false).ConfigureAwait(false);
            }

            // The name is the first name plus the last initial; for example Ann Lee gives "Ann
            // L.".
            var trainer = new CompetitionParticipant()
            {
                UserId = workout.Metadata.TrainerId,
                AvatarUrl = workout.Metadata.Trainer.ProfileImageThumbnailUrl,
                Name = $"{workout.Metadata.Trainer.FirstName} {workout.Metadata.Trainer.LastName[0]}.",
                Type = ParticipantType.Trainer,
            };

            // Only Seconds targets get a distance curve. Meters, Calories and Unknown leave Stats
            // null, so the trainer's Value stays 0 during updates, and any other target throws.
            switch (workout.Target)
            {
                case Workout.TargetType.Seconds:
                    trainer.Stats = workout.GetStatsFromSeconds(consoleService);
                    break;
                case Workout.TargetType.Meters:
                case Workout.TargetType.Calories:
                case Workout.TargetType.Unknown:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return trainer;
        }
    }

    public static class WorkoutControlsExtensions
    {
        /// <summary>
        /// Passed as the height argument for rower distance estimates.
        /// </summary>
        private const double AverageHeight = 1.727201016;

        public static ParticipantStats GetStatsFromSeconds(this Workout workout, ICurrentConsoleService consoleService)
        {
            Func<Workout.TimestampedValue, double> mpsFunc;
            Workout.Control.ControlType controlType;

            // The priority is Mps, then Rpm, then SPM. Mps needs more than one control while Rpm
            // and SPM need only one, and a workout with none of these gets empty stats.
            if (workout.CountType(Workout.Control.ControlType.Mps) > 1)
            {
                controlType = Workout.Control.ControlType.Mps;
                mpsFunc = control => control.Value;
            }
            else if (workout.CountType(Workout.Control.ControlType.Rpm) > 0)
            {
                controlType = Workout.Control.ControlType.Rpm;
                // Rpm is converted to meters per second using the current console's info.
                mpsFunc = control => MpsRpmUtil.RpmToMps(consoleService.Console.ConsoleInfo, control.Value, 0);
            }
            else if (workout.CountType(Workout.Control.ControlType.SPM) > 0)
            {
                controlType = Workout.Control.ControlType.SPM;
                mpsFunc = control => RowerEstimator.CalculateEstimatedDistance(control.Value, 1, AverageHeight);
            }
            else
            {
                return new ParticipantStats();
            }

            return ControlOps.GetStatsFromSecondsFromControls(workout.TargetValue, workout.OnlyControlsOrderedByAt(controlType), mpsFunc);
        }
    }

    public static class ControlOps
    {
        /// <summary>
        /// Each second adds the rate of the control in effect to a running total that starts at 0,
        /// and the index moves to the next control at most once per second. Example with controls
        /// (At 0, 2) and (At 3, 4) and targetValue 5: the points are 2, 4, 6, 10, 14. Seconds
        /// before the first control's At use that first control.
        /// </summary>
        public static ParticipantStats GetStatsFromSecondsFromControls<T>(double targetValue, List<T> controls, Func<T, double> mpsFunc)
            where T : Workout.TimestampedValue
        {
            var participantStats = new ParticipantStats();

            if (controls.Count == 0)
            {
                return participantStats;
            }

            int currentSpmKeyIndex = 0;
            double currentDistance = 0;
            for (int i = 0; i < targetValue; i++)
            {
                if (currentSpmKeyIndex < controls.Count - 1 && controls[currentSpmKeyIndex + 1].At <= i)
                {
                    currentSpmKeyIndex++;
                }

                double mps = mpsFunc.Invoke(controls[currentSpmKeyIndex]);
                currentDistance += mps;
                participantStats.Distance.Add(new StatDataPoint(i, currentDistance));
            }

            return participantStats;
        }
    }
}
