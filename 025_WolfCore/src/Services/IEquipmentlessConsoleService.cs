/*
 * Declares an equipmentless console that is reinstantiated with a workout's strength and time-goal
 * flags and segments, plus user weight, age, sex and an optional average heart rate. It exposes a
 * calorie burn estimator and can be cleaned up.
 */
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelrenia.Core.Util;
using Shire.Core.FitPro.Console.Equipmentless.Strength;
using Shire.Core.Util.WorkoutSegmentation;

namespace Wolf.Core.Services
{
    public interface IEquipmentlessConsoleService
    {
        bool HasInstantiatedConsole { get; }
        bool EquipmentlessConsoleOverrideEnabled { get; }
        StrengthWorkoutCalorieBurnEstimator CalorieBurnEstimator { get; }

		Task ReinstantiateConsoleWithWorkout(bool isStrength, bool isTimeGoal, IList<WorkoutSegment> segments, double userKg, double userAge, bool userMale, double? averageHeartRate);

		void CleanUpConsole();
    }
}
