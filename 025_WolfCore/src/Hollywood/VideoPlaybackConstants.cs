/*
 * Default playback volumes: the trainer at full 1, and music at half.
 */
namespace Wolf.Core.Hollywood
{
    public static class VideoPlaybackConstants
    {
        public const float DefaultWorkoutTrainerVolume = 1f;
        public const float DefaultWorkoutMusicVolume = 0.5f;
    }
}
