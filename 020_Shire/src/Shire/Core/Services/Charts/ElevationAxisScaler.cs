/*
 * Maps a value linearly from the raw range onto the target range, and divides the result by 100
 * when isPercent is set.
 */
namespace Shire.Core.Services.Charts
{
    public class ElevationAxisScaler : IChartAxisScaler
    {
        private readonly double rawMin;
        private readonly double rawDelta;
        private readonly double targetMin;
        private readonly double targetDelta;
        private readonly bool isPercent;

        public bool IsMetric { get; set; } = true;

        public ElevationAxisScaler(double targetMax, double targetMin, double rawMax, double rawMin, bool isPercent = false)
        {
            this.rawMin = rawMin;
            this.rawDelta = rawMax - rawMin;
            this.targetMin = targetMin;
            this.targetDelta = targetMax - targetMin;
            this.isPercent = isPercent;
        }

        public double ScaleValue(double value)
        {
            // Example: raw 0 to 200 and target 10 to 110 map 50 to 10 + 50 × 100 / 200 = 35; equal
            // raw bounds divide by zero and give an infinity or NaN.
            var scaled = this.targetMin + ((value - this.rawMin) * (this.targetDelta) / (this.rawDelta));
            return this.isPercent ? scaled / 100.0 : scaled;
        }
    }
}
