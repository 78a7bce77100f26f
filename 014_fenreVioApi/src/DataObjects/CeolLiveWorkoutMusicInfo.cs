namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// The music station a live (scheduled) workout plays, as the music service names it.
    /// </summary>
    public class CeolLiveWorkoutMusicInfo
    {
        public string StationId { get; set; }
    }
}
