using System;
using Shire.Core.Ble.HeartRate;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Util;

namespace Shire.Core.FitPro.Console.Equipmentless
{
    /// <summary>
	/// An IEquipmentlessWorkoutCalorieBurnEstimator provides a function for estimating the
	/// calories at various points in a workout.
	/// </summary>
	public interface IEquipmentlessWorkoutCalorieBurnEstimator
    {
        /// <summary>
        /// Duration and heart rate are averages over the whole workout, and they feed
        /// CaloriesBurnedAt.
        /// </summary>
        double WorkoutDuration { get; }
        double AverageWorkoutHeartRate { get; }
        double UserWeightKg { get; }
        double UserAge { get; }
        bool UserMale { get; }

        /// <summary>
        /// Takes seconds from the start of the workout.
        /// </summary>
        double CaloriesBurnedAt(double seconds);
    }
}
