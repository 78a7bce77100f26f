/*
 * What a goal is set in: distance, time, calories, pace or average pace.
 */
namespace Wolf.Core.Models
{
    public enum GoalInfoType
    {
        Distance,
        Time,
        Calories,
        Pace,
        AveragePace
    }
}
