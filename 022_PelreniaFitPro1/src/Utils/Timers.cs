using System;
using System.Threading;
using fenreVio.Mathematics;

namespace Pelrenia.FitPro1.Utils
{
    static class Timers
    {
        public static readonly AverageTimer ReadTimer = new AverageTimer("ReadTimer", 100);
    }

    /// <summary>
    /// Times repeated operations and logs their average every logFrequency samples.
    /// </summary>
    class AverageTimer
    {
        private const string Tag = "Benchmark";
        private readonly string label;
        private readonly int logFrequency;
        private readonly SemaphoreSlim ss = new SemaphoreSlim(1, 1);
        private DateTime? startTime;

        public Average Average { get; } = new Average();

        public AverageTimer(string label, int logFrequency)
        {
            this.label = label;
            this.logFrequency = logFrequency;
        }

        public void Start()
        {
            ss.Wait();
            startTime = DateTime.UtcNow;
            ss.Release();
        }

        public void End()
        {
            ss.Wait();
            try
            {
                if (!startTime.HasValue) return;
                Average.AddSample((DateTime.UtcNow - startTime.Value).TotalMilliseconds);
                if (Average.NumberOfSamplings % logFrequency == 0)
                    fenreVio.Logger.Log.Trace(Tag, $"AverageTimer \"{label}\": {(int) Average.CurrentAverage} millis over {Average.NumberOfSamplings} samples.");
                startTime = null;
            }
            finally
            {
                ss.Release();
            }
        }
    }
}
