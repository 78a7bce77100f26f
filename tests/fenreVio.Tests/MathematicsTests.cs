/*
 * Checks the resistance scaling helpers and the resampling of a coordinate list, using numbers
 * that can be traced by hand.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using fenreVio.Mathematics;
using fenreVio.Mathematics.Interpolation;
using Xunit;

namespace fenreVio.Tests
{
	public class MathematicsTests
	{
		[Fact]
		public void Relative_resistance_scales_across_the_machine_range()
		{
			// 50 percent of the range 1 to 21 lands halfway, at 11, and converting 11 back gives
			// 50.
			Assert.Equal(11, ResistanceRelativeResistanceUtil.RelativeResistanceToResistance(50, 1, 21));
			Assert.Equal(50, ResistanceRelativeResistanceUtil.ResistanceToRelativeResistance(11, 1, 21));
		}

		[Fact]
		public void Resampling_spreads_points_evenly_and_interpolates()
		{
			var points = new List<Tuple<double, double>> { Tuple.Create(0.0, 0.0), Tuple.Create(10.0, 100.0), Tuple.Create(20.0, 0.0) };

			// Five points over x from 0 to 20 sit 20 / 4 = 5 apart, and the points at 5 and 15
			// fall midway between given points, so they take 50.
			var result = CoordinateInterpolation.InterpolateCoordinateList(points, 5, true, CancellationToken.None);

			Assert.Equal(5.0, result.HorizontalSpaceBetweenPoints);
			Assert.Equal(new[] { 0.0, 50.0, 100.0, 50.0, 0.0 }, System.Linq.Enumerable.Select(result.InterpolatedCoordinateList, x => x.Item2));
			// A token that is already cancelled makes the call return normally with WasCancelled
			// set.
			Assert.True(CoordinateInterpolation.InterpolateCoordinateList(points, 5, true, new CancellationToken(true)).WasCancelled);
		}
	}
}
