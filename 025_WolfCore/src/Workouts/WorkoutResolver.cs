using System;

namespace Wolf.Core.Workouts
{
    /// <summary>
    /// Picks the built-in warm-up or cool-down workout for a console type; every result is a
    /// time-target workout lasting the given seconds.
    /// </summary>
    public static class WorkoutResolver
    {
        public static fenreVio.Api.DataObjects.Workout Warmup(Shire.Core.FitPro.Equipment.DataObjects.ConsoleType type, bool isMetric, int seconds = 180, double? initialIncline = null)
        {
            switch (type)
            {
                // Run and WalkJog share the treadmill workout; the unit flag is passed on only for
                // treadmills, the other machines ignore it.
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Run:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.WalkJog:
                    return TreadmillDefaultWorkouts.BasicRunWorkout(isMetric, seconds, initialIncline);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Bike:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.MagneticBike:
                    return BikeDefaultWorkouts.BasicBikeWorkout(seconds,initialIncline);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Elliptical:
                    return EllipticalDefaultWorkouts.BasicEllipticalWorkout(seconds, initialIncline);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical1:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical2:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical3:
                    return VerticalEllipticalDefaultWorkouts.BasicVerticalEllipticalWorkout(seconds, initialIncline);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Rower:
                    return RowerDefaultWorkouts.BasicRowerWorkout(seconds);
            }
            // Any console type not listed here throws, so a new console type needs a case in both
            // methods.
            throw new NotImplementedException();
        }

        public static fenreVio.Api.DataObjects.Workout Cooldown(Shire.Core.FitPro.Equipment.DataObjects.ConsoleType type, bool isMetric, int seconds = 180)
        {
            switch (type)
            {
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Run:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.WalkJog:
                    // Cool-down gives the treadmill a fixed starting value of 0.89408 and no
                    // starting incline; in metres per second that is exactly 2 mph.
                    return TreadmillDefaultWorkouts.BasicRunWorkout(isMetric, seconds, null, 0.89408);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Bike:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.MagneticBike:
                    // Cool-down uses each machine's default incline and resistance, so a warm-up
                    // starting incline never carries over.
                    return BikeDefaultWorkouts.BasicBikeWorkout(seconds);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Elliptical:
                    return EllipticalDefaultWorkouts.BasicEllipticalWorkout(seconds);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical1:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical2:
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.VerticalElliptical3:
                    return VerticalEllipticalDefaultWorkouts.BasicVerticalEllipticalWorkout(seconds);
                case Shire.Core.FitPro.Equipment.DataObjects.ConsoleType.Rower:
                    return RowerDefaultWorkouts.BasicRowerWorkout(seconds);
            }
            throw new NotImplementedException();
        }
    }
}
