/*
 * Models the gateway's library response as sections of items, each with an image, flags, metrics,
 * a rating and a type. Get passes straight through to the gateway for the free library of one
 * software number, optionally including favorites.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Description of a user's library
    /// </summary>
    public class UserLibrary : WebDataObject
    {
        public class Section
        {
            public Item[] Items { get; set; }
            public string Title { get; set; }
        }

        public class Item
        {
            public Uri Image { get; set; }
            public bool IsMap { get; set; }
            public bool IsVideo { get; set; }
            public string ItemId { get; set; }
            public Metric[] Metrics { get; set; }
            public string PrimaryLabel { get; set; }
            public Rating Rating { get; set; }
            public ItemType Type { get; set; }
            public string Title { get; set; }
        }

        public class Metric
        {
            public MetricType Type { get; set; }
            public string Value { get; set; }
        }

        public class Rating
        {
            public double Average { get; set; }
            public long Count { get; set; }
        }

        /// <summary>
        /// Metric types are written and read by their EnumMember names, such as "calorie-burn" for
        /// CalorieBurn.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum MetricType
        {
            [EnumMember(Value = "calorie-burn")]
            CalorieBurn,
            [EnumMember(Value = "distance")]
            Distance,
            [EnumMember(Value = "time")]
            Time
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public enum ItemType
        {
            /// <summary>
            /// Workout is the only item type declared, so a response with any other type string
            /// cannot be read into this enum.
            /// </summary>
            Workout
        }

        public static async Task<UserLibrary> Get(Gateway.IIFitGatewayApi api, int softwareNumber, bool includeFavorites)
        {
            
            // The software number is sent as its decimal string, and unlike the other fetchers in
            // these files, no cache or DefaultPolicy is used.
            return await api.GetFreeLibrary($"{softwareNumber}",includeFavorites);
        }

        public Section[] Sections { get; set; }
    }
}
