/*
 * Holds one track's artist, album, title and stock marker for Newtonsoft.Json. The start offset
 * comes from the JSON key "second".
 */
using Newtonsoft.Json;

namespace Wolf.Core.Music.Stock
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
