namespace Shire.Core.FitPro.Equipment.DataObjects
{
    /// <summary>
    /// Tells whether a goal counts meters, seconds or calories.
    /// </summary>
    public enum WorkoutGoal
    {
        Meters = 0,
        Seconds = 1,
        Calories = 2
    }
}
