namespace Shire.Core.FitPro.Equipment.DataObjects
{
    /// <summary>
    /// Tells whether a goal counts meters or seconds.
    /// </summary>
    public enum WorkoutGoal
    {
        Meters = 0,
        Seconds = 1
    }
}
