/*
 * What a goal's progress is measured in: distance, calories or time.
 */
namespace Wolf.Core
{
    public enum GoalProgressType
    {
        Distance,
        Calories,
        Time
    }
}
