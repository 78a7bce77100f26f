/*
 * Times repeated operations and keeps a running average of their durations in milliseconds. Start
 * records a UTC start time, End adds the elapsed time as one sample and clears it, and Abort
 * discards it. A one-slot semaphore serializes these three calls.
 */
using System;
using System.Threading;
using fenreVio.Logger;
using fenreVio.Mathematics;

namespace Pelrenia.FitPro1.Utils {
	public class AverageTimer {
		private const string Tag = "Benchmark";
		private readonly string label;
		private readonly int logFrequency;
		private readonly SemaphoreSlim ss = new SemaphoreSlim(1, 1);
		private DateTime? startTime;

		public Average Average { get; private set; }

		public AverageTimer(string label, int logFrequency) {
			this.label = label;
			this.logFrequency = logFrequency;

			Average = new Average();
		}

		public void Start() {
			ss.Wait();
			startTime = DateTime.UtcNow;
			ss.Release();
		}

		public void Abort() {
			ss.Wait();
			startTime = null;
			ss.Release();
		}

		public void End(string addition = null) {
			// This check runs inside the semaphore, so a concurrent Abort cannot clear startTime
			// before startTime.Value is read.
			ss.Wait();
			if (!startTime.HasValue) {
				ss.Release();
				return;
			}

			var timeSinceStart = DateTime.UtcNow - startTime.Value;
			Average.AddSample(timeSinceStart.TotalMilliseconds);
			// Logs on every logFrequency-th sample: with 10, after samples 10, 20 and so on.
			if (Average.NumberOfSamplings % logFrequency == 0) {
				Log(addition);
			}
			startTime = null;
			ss.Release();
		}

		public void Log(string addition = null) {
			// The average is cast to int, which truncates, so 12.9 ms shows as 12.
			fenreVio.Logger.Log.Trace(Tag,
				string.Format("AverageTimer \"{0}\": {1} millis over {2} samples. {3}", label,
					(int)Average.CurrentAverage, Average.NumberOfSamplings, addition));
		}
	}
}
