/*
 * Holds one entry of a workout's music list, read from JSON where the start offset arrives under
 * "second".
 */
using Newtonsoft.Json;

namespace Wolf.Core.Services.WorkoutContainer.Music
{
  public class MusicTrack
  {
    [JsonProperty("second")]
    public int TrackStartTimeSeconds { get; set; }

    public string Artist { get; set; }
    public string Album { get; set; }
    public string Title { get; set; }

    public bool IsStock { get; set; }

  }
}
