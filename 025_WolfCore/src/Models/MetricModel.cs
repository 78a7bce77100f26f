/*
 * Holds one metric as three strings (type, value and an optional unit), which Newtonsoft.Json
 * serializes with camelCase property names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using UnitConversion;

namespace Wolf.Core.Models
{
    [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class MetricModel
    {
        /// <summary>
        /// Unit is null when the caller omits it.
        /// </summary>
        public MetricModel(string type, string value, string unit = null)
        {
            Type = type;
            Value = value;
            Unit = unit;
        }

        public string Type { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
    }
}
