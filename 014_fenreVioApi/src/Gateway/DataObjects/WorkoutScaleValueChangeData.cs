namespace fenreVio.Api.Gateway.DataObjects
{
    /// <summary>
    /// A value (bpm or rpm) at a second of the workout.
    /// </summary>
    public class WorkoutScaleValueChangeData
    {
        public int at { get; set; }
        public int value { get; set; }
    }
}
