/*
 * Swaps the current console for an equipment-free strength console for the length of a workout,
 * then puts the previous console back. ReinstantiateConsoleWithWorkout saves the current console,
 * builds a calorie estimator and the strength console, and makes that console current;
 * CleanUpConsole restores the saved console and releases both objects. The two calls must
 * alternate, because a second start is ignored until cleanup has cleared the strength console.
 */
using MvvmCross.Platform.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Shire.Core.Services;
using Shire.Core.FitPro.Console.Equipmentless;
using Shire.Core.FitPro.Console.Equipmentless.Strength;
using Shire.Core.Util.WorkoutSegmentation;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services;

public class EquipmentlessConsoleService : IEquipmentlessConsoleService
{
    private readonly IFitnessConsoleManager fitnessConsoleManager;
    private readonly ICurrentConsoleService currentConsoleService;
    // the console the equipment-free one stands in for while the workout runs
    private Shire.Core.FitPro.Console.FenreVioProConsole? physicalConsole;

    /// <summary>
    /// True only once the created console reports Initialized, not merely once it exists.
    /// </summary>
    public bool HasInstantiatedConsole => StrengthWorkoutEquipmentlessConsole?.Initialized == true;
    public EquipmentlessConsoleBase? StrengthWorkoutEquipmentlessConsole { get; private set; }
    public StrengthWorkoutCalorieBurnEstimator? CalorieBurnEstimator { get; private set; }

    public EquipmentlessConsoleService(IFitnessConsoleManager fitnessConsoleManager, ICurrentConsoleService currentConsoleService)
    {
        this.fitnessConsoleManager = fitnessConsoleManager;
        this.currentConsoleService = currentConsoleService;
    }

    public Task ReinstantiateConsoleWithWorkout(bool isStrength, bool isTimeGoal, IList<WorkoutSegment> segments,
        double userKg, double userAge, bool userMale, double? averageHeartRate)
    {
        // A console already in place is kept along with its estimator, and the new workout
        // arguments are ignored.
        if (StrengthWorkoutEquipmentlessConsole != null) return Task.CompletedTask;
        CalorieBurnEstimator = StrengthWorkoutCalorieBurnEstimator.FromWorkout(isStrength, isTimeGoal, segments, userKg, userAge, userMale, averageHeartRate);

        physicalConsole = currentConsoleService.Console;
        // Assigning Console re-points the fitness console manager, and that setter skips the
        // part-number update for equipment-free consoles.
        currentConsoleService.Console = StrengthWorkoutEquipmentlessConsole = new StrengthWorkoutEquipmentlessConsole(CalorieBurnEstimator);
        return StrengthWorkoutEquipmentlessConsole.Init();
    }

    public bool EquipmentlessConsoleOverrideEnabled => HasInstantiatedConsole;

    public void CleanUpConsole()
    {
        // The saved console is restored only if a strength console was created and a console had
        // been saved before it.
        if (StrengthWorkoutEquipmentlessConsole != null && physicalConsole != null)
        {
            currentConsoleService.Console = physicalConsole;
        }
        physicalConsole = null;
        CalorieBurnEstimator?.DisposeIfDisposable();
        CalorieBurnEstimator = null;
        StrengthWorkoutEquipmentlessConsole?.CleanUpWorkout(); // clean up workout before disposing!
        StrengthWorkoutEquipmentlessConsole?.Dispose();
        StrengthWorkoutEquipmentlessConsole = null;
    }
}
