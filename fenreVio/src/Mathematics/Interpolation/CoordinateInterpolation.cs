using System;
using System.Collections.Generic;
using System.Threading;

namespace fenreVio.Mathematics.Interpolation
{
	public class InterpolatedCoordinatesResult
	{
		public IList<Tuple<double, double>> InterpolatedCoordinateList { get; set; }

		/// <summary>
		/// The x distance of the source that one step between output points stands for.
		/// </summary>
		public double HorizontalSpaceBetweenPoints { get; set; }

		public bool WasCancelled { get; set; }
	}

	public static class CoordinateInterpolation
	{
		/// <summary>
		/// Resamples (x, y) points, in ascending x, to exactly resolution points evenly spaced in x,
		/// each y linearly interpolated between its neighbours. The output x is the point's index.
		/// With startAtOrigin the range starts at x = 0 (y of the first point before it), else at
		/// the first point.
		/// </summary>
		public static InterpolatedCoordinatesResult InterpolateCoordinateList(IList<Tuple<double, double>> points, int resolution, bool startAtOrigin, CancellationToken cancellationToken)
		{
			if (points == null || points.Count == 0)
			{
				throw new ArgumentOutOfRangeException(nameof(points), "No points to interpolate");
			}

			if (resolution < 2)
			{
				throw new ArgumentOutOfRangeException(nameof(resolution), "At least two points are needed");
			}

			var start = startAtOrigin ? Math.Min(0, points[0].Item1) : points[0].Item1;
			var end = points[points.Count - 1].Item1;
			var space = (end - start) / (resolution - 1);
			var result = new List<Tuple<double, double>>(resolution);
			var index = 0;
			for (var i = 0; i < resolution; i++)
			{
				if (cancellationToken.IsCancellationRequested)
				{
					return new InterpolatedCoordinatesResult { WasCancelled = true };
				}

				var x = start + i * space;
				while (index < points.Count - 1 && points[index + 1].Item1 < x)
				{
					index++;
				}

				double y;
				if (x <= points[index].Item1 || index == points.Count - 1)
				{
					y = points[index].Item2;
				}
				else
				{
					var left = points[index];
					var right = points[index + 1];
					var width = right.Item1 - left.Item1;
					y = width <= 0 ? right.Item2 : MathUtils.Lerp(left.Item2, right.Item2, (x - left.Item1) / width);
				}

				result.Add(new Tuple<double, double>(i, y));
			}

			return new InterpolatedCoordinatesResult { InterpolatedCoordinateList = result, HorizontalSpaceBetweenPoints = space };
		}
	}
}
