/*
 * Computes an effort score for the running workout from the calories burned so far, the console's
 * running time and the user's age and weight. It falls back to fixed defaults when no user is
 * given. Callers check ShouldCalculateEffortScore first, which needs the leaderboard upload flag
 * on, a workout that is not manual and a console that is running.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services;
using Shire.Core.Extensions;
using fenreVio.Api.DataObjects;
using Pelrenia.Core.Console;

namespace Shire.Core.Util.EffortScore
{
    public class EffortScoreCalculator : IEffortScoreCalculator
    {
        public const double DefaultLycanLevel = 0.4;
        public const double DefaultWeight = 85;
        public const double DefaultAge = 45;

        protected readonly FenreVioProConsole console;
        protected readonly IFeatureFlagManager featureFlagManager;
        protected readonly Workout workout;
        protected readonly User user;

        /// <summary>
        /// The flag lookup defaults to false when the flag is unknown.
        /// </summary>
        public bool EffortScoreEnabled => featureFlagManager.IsFeatureEnabled(FeatureFlags.LeaderboardDataUpload, false) && !workout.IsManual();
        public bool ShouldCalculateEffortScore(ConsoleState consoleState) => EffortScoreEnabled && consoleState == ConsoleState.Running;

        public EffortScoreCalculator(User user,
                                     FenreVioProConsole console,
                                     IFeatureFlagManager featureFlagManager,
                                     Workout workout = null)
        {
            this.user = user;
            this.console = console;
            this.featureFlagManager = featureFlagManager;
            this.workout = workout;
        }

        /// <summary>
        /// Worked example with calories 100, runningTime 600, weight 85, age 45 and lycanLevel 0.4:
        /// oxygenCost is about 0.392, oxygenNec about 240.3 and oxygenExcV about 0.471, so the
        /// score is about 58.9 + 27 = 85.9.
        /// </summary>
        public double CalculateForCurrentTime(double calories, double lycanLevel)
        {
            var age = user?.Age ?? DefaultAge;
            var weight = user?.Weight ?? DefaultWeight;
            var runningTime = console.LatestBasicInfo.RunningTime;

            var oxygenCost = ((calories * 1000) / runningTime) / 5 / weight;
            var oxygenNec = (oxygenCost + 0.11666) * 60 * weight / 10.8;
            var oxygenExcV = oxygenNec * runningTime / 3600 / weight;

            var valueIK = (oxygenExcV / lycanLevel) * 50 + (runningTime * age) / 1000;
            // A running time of zero makes the chain hit 0/0 or infinity times zero, which gives
            // NaN, and that is reported as 0.
            return double.IsNaN(valueIK) ? 0 : valueIK;
        }

        public double CalculateForCurrentTime(double calories)
        {
            return CalculateForCurrentTime(calories, DefaultLycanLevel);
        }
    }
}
