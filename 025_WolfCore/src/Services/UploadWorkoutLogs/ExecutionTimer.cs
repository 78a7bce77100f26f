using System.Diagnostics;
using System.Text;
using fenreVio.Logger;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// Times one run of a named operation: each Mark records the time since the previous one, and
    /// Finish writes the steps and the total to the trace log.
    /// </summary>
    public class ExecutionTimer
    {
        private readonly string name;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private readonly StringBuilder steps = new StringBuilder();
        private long lastMarkMs;

        public ExecutionTimer(string name, bool start)
        {
            this.name = name;
            if (start)
            {
                ResetAndStart();
            }
        }

        public void ResetAndStart()
        {
            steps.Clear();
            lastMarkMs = 0;
            stopwatch.Restart();
        }

        public void Mark(string step)
        {
            long now = stopwatch.ElapsedMilliseconds;
            steps.Append($" {step}={now - lastMarkMs}ms");
            lastMarkMs = now;
        }

        public void Finish()
        {
            stopwatch.Stop();
            Log.Trace("Timing", $"{name}:{steps} total={stopwatch.ElapsedMilliseconds}ms");
        }
    }
}
