/*
 * Three settable counters: mixer opens, music starts and music stops.
 */
namespace Wolf.Core.Services.WorkoutContainer
{
    public class AudioControlMetrics
    {
        public int UserOpenedMixerCount { get; set; }
        public int UserStartedMusicCount { get; set; }
        public int UserStoppedMusicCount { get; set; }

        public AudioControlMetrics() {
        }
    }
}
