using System.Collections.Generic;

namespace fenreVio.Api.Gateway.DataObjects
{
    /// <summary>
    /// The gateway's answer to a scale check: the scale step to take (a name such as "plus_1"),
    /// the target bpm range (lower, upper), the widget state and whether to pause.
    /// </summary>
    public class WorkoutScaleResponse
    {
        public string Scale { get; set; }
        public List<int> BpmRange { get; set; }
        public WorkoutScaleState WidgetState { get; set; }
        public bool HasAchievedCurrentZone { get; set; }
        public bool TriggerPause { get; set; }
        public Dictionary<string, object> Reason { get; set; }
    }
}
