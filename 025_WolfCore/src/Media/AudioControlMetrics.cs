/*
 * Plain holder for three counters of user audio actions: opening the mixer, starting music and
 * stopping music.
 */
namespace Wolf.Core.Media
{
    public class AudioControlMetrics
    {
        public int UserOpenedMixerCount { get; set; }

        public int UserStartedMusicCount { get; set; }

        public int UserStoppedMusicCount { get; set; }
    }
}
