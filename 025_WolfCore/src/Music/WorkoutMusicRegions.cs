using Newtonsoft.Json;

namespace Wolf.Core.Music
{
    /// <summary>
    /// Struct containing bool values that define if and where music regions are contained in a workout.
    /// </summary>
    public struct WorkoutMusicRegions
    {
        /// <summary>
        /// Describes music regions existance
        /// </summary>
        public bool ContainsMusicRegions { get; set; }

        /// <summary>
        /// Describes if the workout starts with a music region
        /// </summary>
        public bool BeginsWithMusicRegion { get; set; }

        /// <summary>
        /// Describes if there are no text cues in the workout and it is entirely made of one or many music regions
        /// </summary>
        public bool IsEntirelyWithinMusicRegion { get; set; }

        /// <summary>
        /// Serializes the three flags to JSON for readable logging, for example
        /// {"ContainsMusicRegions":true,"BeginsWithMusicRegion":false,"IsEntirelyWithinMusicRegion":false}.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
