/*
 * Holds the maximum treadmill speed read from max_treadmill_mps and static maximum-speed rounding
 * steps for kph and mph.
 */
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class WorkoutScalingSettings : WebDataObject
    {
        [JsonProperty(PropertyName = "max_treadmill_mps")]
        public double MaxTreadmillMPS { get; set; }

        public static double MaxKphRoundingStep = 1;
        public static double MaxMphRoundingStep = .5;
    }
}
