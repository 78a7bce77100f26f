using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Mathematics;
using fenreVio.Mathematics.Interpolation;
using Xunit;

namespace fenreVio.Tests
{
	public class MathematicsTests
	{
		[Fact]
		public void Rounding_clamping_and_resistance_scaling()
		{
			Assert.Equal(50, MathUtils.RoundToNearest(45, 10));
			Assert.Equal(-50, MathUtils.RoundToNearest(-45, 10));
			Assert.Equal(0.0, MathUtils.Clamp(-3.5, 0, double.MaxValue));
			Assert.Equal(2, 9.Clamp(0, 2));
			Assert.Equal(11, ResistanceRelativeResistanceUtil.RelativeResistanceToResistance(50, 1, 21));
			Assert.Equal(50, ResistanceRelativeResistanceUtil.ResistanceToRelativeResistance(11, 1, 21));

			var average = new Average();
			average.AddSample(2);
			average.AddSample(4);
			Assert.Equal(3, average.CurrentAverage);
			average.Reset();
			Assert.Equal(0, average.CurrentAverage);
		}

		[Fact]
		public void Resampling_spreads_points_evenly_and_interpolates()
		{
			var points = new List<Tuple<double, double>> { Tuple.Create(0.0, 0.0), Tuple.Create(10.0, 100.0), Tuple.Create(20.0, 0.0) };

			var result = CoordinateInterpolation.InterpolateCoordinateList(points, 5, true, CancellationToken.None);

			Assert.Equal(5.0, result.HorizontalSpaceBetweenPoints);
			Assert.Equal(new[] { 0.0, 50.0, 100.0, 50.0, 0.0 }, System.Linq.Enumerable.Select(result.InterpolatedCoordinateList, x => x.Item2));
			Assert.True(CoordinateInterpolation.InterpolateCoordinateList(points, 5, true, new CancellationToken(true)).WasCancelled);
		}

		[Fact]
		public async Task Interpolator_eases_to_the_value_set_and_skips_steps_while_paused()
		{
			using (var interpolator = new EasingDoubleInterpolator(TimeSpan.FromMilliseconds(50), 5, InterpolatorMode.EaseInEaseOut))
			{
				var values = new List<double>();
				var reached = new TaskCompletionSource<bool>();
				interpolator.InterpolatedValueChanged += (s, v) => { lock (values) values.Add(v); if (v == 10) reached.TrySetResult(true); };
				interpolator.Paused = true;
				interpolator.Start();
				interpolator.SetValue = 10;
				await Task.Delay(100);
				Assert.Empty(values);

				interpolator.Paused = false;
				Assert.Same(reached.Task, await Task.WhenAny(reached.Task, Task.Delay(5000)));
				lock (values)
				{
					Assert.Equal(5, values.Count);
					Assert.True(values[0] > 0 && values[0] < values[1]);
				}
			}
		}
	}
}
