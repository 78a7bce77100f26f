using System;
using System.Threading;

namespace fenreVio.Mathematics.Interpolation
{
	/// <summary>
	/// Moves a value towards the last one set in a number of timed steps, raising
	/// <see cref="InterpolatedValueChanged"/> at each step once started. While paused, steps are
	/// skipped and nothing is raised.
	/// </summary>
	public abstract class ValueInterpolator<T> : IDisposable
	{
		readonly object sync = new object();
		readonly TimeSpan duration;
		readonly int steps;
		Timer timer;
		T setValue;
		T startValue;
		T interpolatedValue;
		int step;

		protected ValueInterpolator(TimeSpan duration, int steps, T initialValue)
		{
			this.duration = duration;
			this.steps = Math.Max(1, steps);
			setValue = initialValue;
			startValue = initialValue;
			interpolatedValue = initialValue;
			step = this.steps;
		}

		public event EventHandler<T> InterpolatedValueChanged;

		public bool Paused { get; set; }

		/// <summary>
		/// The value to move to; setting it starts a new run of steps from the current value.
		/// </summary>
		public T SetValue
		{
			get => setValue;
			set
			{
				lock (sync)
				{
					setValue = value;
					startValue = interpolatedValue;
					step = IsCloseEnough(interpolatedValue, value) ? steps - 1 : 0;
				}
			}
		}

		public void Start()
		{
			lock (sync)
			{
				if (timer == null)
				{
					var period = TimeSpan.FromTicks(Math.Max(TimeSpan.TicksPerMillisecond, duration.Ticks / steps));
					timer = new Timer(_ => Tick(), null, period, period);
				}
			}
		}

		/// <summary>
		/// Stops the steps (Start runs them again from where they were).
		/// </summary>
		public void Stop()
		{
			lock (sync)
			{
				timer?.Dispose();
				timer = null;
			}
		}

		/// <summary>
		/// Runs one step; the timer calls it.
		/// </summary>
		protected void Tick()
		{
			T value;
			lock (sync)
			{
				if (Paused || step >= steps)
				{
					return;
				}

				step++;
				value = step >= steps ? setValue : Interpolate(startValue, setValue, Ease((double)step / steps));
				interpolatedValue = value;
			}

			InterpolatedValueChanged?.Invoke(this, value);
		}

		protected abstract T Interpolate(T from, T to, double fraction);

		protected abstract double Ease(double fraction);

		/// <summary>
		/// Whether the value is near enough to the target to jump there in one step.
		/// </summary>
		protected abstract bool IsCloseEnough(T value, T target);

		public virtual void Dispose()
		{
			lock (sync)
			{
				timer?.Dispose();
				timer = null;
			}
		}
	}
}
