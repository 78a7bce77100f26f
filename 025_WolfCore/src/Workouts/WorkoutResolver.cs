/*
 * Picks the default warmup or cooldown workout for a console type by routing to the per-equipment
 * builders. Treadmill-style consoles share the run builder, the three bike types share the bike
 * builder, and the vertical elliptical variants share one builder. Both methods default to 180
 * seconds. Console types missing from a switch fall through to a NotImplementedException, so a new
 * console type has to be added to both switches.
 */
using System;

namespace Wolf.Core.Workouts
{
    public static class WorkoutResolver
    {
        /// <summary>
        /// A given starting incline reaches every builder except the rower's, which has no incline
        /// control. isMetric matters only for the treadmill-style types.
        /// </summary>
        public static fenreVio.Api.DataObjects.Workout Warmup(Pelrenia.Core.ConsoleType type, bool isMetric, int seconds = 180, double? initialIncline = null)
        {
            switch (type)
            {
                case Pelrenia.Core.ConsoleType.Treadmill:
                case Pelrenia.Core.ConsoleType.InclineTrainer:
                case Pelrenia.Core.ConsoleType.Run:
                case Pelrenia.Core.ConsoleType.WalkJog:
                    return TreadmillDefaultWorkouts.BasicRunWorkout(isMetric, seconds, initialIncline);
                case Pelrenia.Core.ConsoleType.Bike:
                case Pelrenia.Core.ConsoleType.SpinBike:
                case Pelrenia.Core.ConsoleType.MagneticBike:
                    // Only incline is forwarded, so resistance and gear start at their defaults.
                    return BikeDefaultWorkouts.BasicBikeWorkout(seconds,initialIncline);
                case Pelrenia.Core.ConsoleType.Elliptical:
                    return EllipticalDefaultWorkouts.BasicEllipticalWorkout(seconds, initialIncline);
                case Pelrenia.Core.ConsoleType.VerticalElliptical:
                case Pelrenia.Core.ConsoleType.VerticalElliptical1:
                case Pelrenia.Core.ConsoleType.VerticalElliptical2:
                case Pelrenia.Core.ConsoleType.VerticalElliptical3:
                    return VerticalEllipticalDefaultWorkouts.BasicVerticalEllipticalWorkout(seconds, initialIncline);
                case Pelrenia.Core.ConsoleType.Rower:
                    return RowerDefaultWorkouts.BasicRowerWorkout(seconds);
            }
            throw new NotImplementedException();
        }

        /// <summary>
        /// Unlike Warmup, this takes no starting incline, so every builder uses its default
        /// incline.
        /// </summary>
        public static fenreVio.Api.DataObjects.Workout Cooldown(Pelrenia.Core.ConsoleType type, bool isMetric, int seconds = 180)
        {
            switch (type)
            {
                case Pelrenia.Core.ConsoleType.Treadmill:
                case Pelrenia.Core.ConsoleType.InclineTrainer:
                case Pelrenia.Core.ConsoleType.Run:
                case Pelrenia.Core.ConsoleType.WalkJog:
                    // Passes no incline and a fixed value as the fourth argument of the run
                    // builder.
                    return TreadmillDefaultWorkouts.BasicRunWorkout(isMetric, seconds, null, 0.89408);
                case Pelrenia.Core.ConsoleType.Bike:
                case Pelrenia.Core.ConsoleType.SpinBike:
                case Pelrenia.Core.ConsoleType.MagneticBike:
                    return BikeDefaultWorkouts.BasicBikeWorkout(seconds);
                case Pelrenia.Core.ConsoleType.Elliptical:
                    return EllipticalDefaultWorkouts.BasicEllipticalWorkout(seconds);
                case Pelrenia.Core.ConsoleType.VerticalElliptical:
                case Pelrenia.Core.ConsoleType.VerticalElliptical1:
                case Pelrenia.Core.ConsoleType.VerticalElliptical2:
                case Pelrenia.Core.ConsoleType.VerticalElliptical3:
                    return VerticalEllipticalDefaultWorkouts.BasicVerticalEllipticalWorkout(seconds);
                case Pelrenia.Core.ConsoleType.Rower:
                    return RowerDefaultWorkouts.BasicRowerWorkout(seconds);
            }
            throw new NotImplementedException();
        }
    }
}
