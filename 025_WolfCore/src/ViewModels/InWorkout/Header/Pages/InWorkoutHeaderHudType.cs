/*
 * Three bit values; Chart, MUSIC and ProgressWheel alias Charts, Music and Stats.
 */
namespace Wolf.Core.ViewModels.InWorkout.Header.Pages
{
    public enum InWorkoutHeaderHudType
    {
        Charts = 0x1,
        Stats = 0x2,
        Music = 0x4,
        Chart = Charts,
        MUSIC = Music,
        ProgressWheel = Stats
    }
}
