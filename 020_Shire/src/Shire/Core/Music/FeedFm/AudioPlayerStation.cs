using Newtonsoft.Json;
using System.Collections.Generic;

namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// Station metadata deserialized by Newtonsoft.Json; the JsonProperty names must match the
    /// incoming keys or the properties stay at their defaults.
    /// </summary>
    public class AudioPlayerStation
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("internalName")]
        public string InternalName { get; set; }

        [JsonProperty("displayName")]
        public string DisplayName { get; set; }

        [JsonProperty("isDomestic")]
        public bool IsDomestic { get; set; }

        [JsonProperty("isProduction")]
        public bool IsProduction { get; set; }

        [JsonProperty("isSelectableStation")]
        public bool IsSelectableStation { get; set; }
        
        /// <summary>
        /// Initialized so a payload without this key leaves an empty list rather than null.
        /// </summary>
        [JsonProperty("genres")]
        public List<string> Genres { get; set; } = new List<string>();

        [JsonProperty("translatedNames")]
        public Dictionary<string, string> TranslatedNames { get; set; } = new Dictionary<string, string>();
        
        /// <summary>
        /// Kept as a string, so ordering by it is textual: "10" sorts before "9".
        /// </summary>
        [JsonProperty("sortOrder")]
        public string SortOrder { get; set; }

        /// <summary>
        /// The station plays an introduction the first time a listener hears it.
        /// </summary>
        [JsonProperty("firstPlay")]
        public bool FirstPlay { get; set; }

        /// <summary>
        /// The listener has heard the station's first play already.
        /// </summary>
        [JsonProperty("hasListened")]
        public bool HasListened { get; set; }

        /// <summary>
        /// The trainer whose favourite station this is.
        /// </summary>
        [JsonProperty("tfsTrainerId")]
        public string TFSTrainerId { get; set; }

        [JsonProperty("overridesUserPreference")]
        public bool OverridesUserPreference { get; set; }

        /// <summary>
        /// Serializes the whole object as JSON, which makes log output show every field.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
