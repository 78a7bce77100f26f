/*
 * Thins and flattens series of (X, Y) points for each pairing of double, float, int and long. The
 * public SampleData overloads supply type-specific arithmetic and range functions to one generic
 * routine. That routine copies the input, drops X-neighbours closer than a fraction of the X
 * range, then snaps Y values that moved less than a fraction of the Y range to the preceding Y. A
 * ratio of zero or below turns its axis off. The result is always a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.Util.DataSampling
{
    /// <summary>
    /// Extension methods on sequences of two-element tuples. Every public overload goes through
    /// SampleDataAbstractly.
    /// </summary>
    public static class DataSamplingExtensions
    {
        /// <summary>
        /// Generic sampler. The arithmetic comes from the delegates because TypeX and TypeY are
        /// only known to be IComparable. funcAdditionDoubleX turns X into a double, optionally
        /// offset. funcSubtractionY gives a Y difference as a double. The range functions give the
        /// spread of an axis, which each tolerance ratio scales into an absolute threshold.
        /// </summary>
        private static List<Tuple<TypeX, TypeY>> SampleDataAbstractly<TypeX, TypeY>(this IEnumerable<Tuple<TypeX, TypeY>> rawData,
            double toleranceRatioX,
            double toleranceRatioY,
            Func<TypeX, double, double> funcAdditionDoubleX,
            Func<TypeY, TypeY, double> funcSubtractionY,
            Func<IEnumerable<TypeX>, double> rangeFuncX,
            Func<IEnumerable<TypeY>, double> rangeFuncY) 
            where TypeX : IComparable
            where TypeY : IComparable
        {
            // Builds fresh tuples in a new list, so later nulling and replacing of entries never
            // touches the caller's collection. Null tuples are dropped here.
            var sampledData = 
                rawData.Where(p => p != null).Select(p => new Tuple<TypeX, TypeY>(p.Item1, p.Item2)).ToList();

            // With both axes disabled, the copy is returned before the ratios are validated. A
            // ratio of 1 or more therefore only throws when at least one axis is enabled.
            if (toleranceRatioX <= 0.0 && toleranceRatioY <= 0.0)
                return sampledData;

            // A ratio at or above 1 would make the threshold at least the full range of the axis.
            if (toleranceRatioX >= 1.0)
                throw new ArgumentOutOfRangeException(
                    nameof(toleranceRatioX), 
                    @"X axis tolerance ratio must be less than 1.");
            if (toleranceRatioY >= 1.0)
                throw new ArgumentOutOfRangeException(
                    nameof(toleranceRatioY), 
                    @"Y axis tolerance ratio must be less than 1.");

            // Counts the source again, so it is enumerated a second time here. Null entries still
            // count toward the three.
            if ((rawData?.Count() ?? 0) < 3)
                return sampledData;

            // Needs at least three non-null points: first, last and something between them to
            // thin.
            if (sampledData.Count < 3)
                return sampledData;

            if (toleranceRatioX > 0.0)
            {
                // Absolute X spacing, e.g. X spanning 0..10 with ratio 0.25 gives a threshold of
                // 2.5.
                var threshold = rangeFuncX(sampledData.Select(p => p.Item1)) * toleranceRatioX;

                // Reference point for spacing. It is the last X that was kept, not the previous
                // raw X, so dropped points never move it.
                var lastValue = sampledData[0].Item1;

                // Stops before the last index, so the first and last points always survive the X
                // pass.
                for (var i = 1; i < sampledData.Count - 1; i++)
                {
                    var v = sampledData[i].Item1;
                    
                    // Adding 0.0 only converts v to double. A point is kept only when its X
                    // reaches at least lastValue + threshold. Tracing X = 0,1,...,10 with
                    // threshold 2.5: keeps 0, 3, 6, 9, and 10 as the end point.
                    if (funcAdditionDoubleX(v, 0.0).CompareTo(funcAdditionDoubleX(lastValue, threshold)) < 0)
                    {
                        // Marked rather than removed, so indexes stay valid during the loop.
                        sampledData[i] = null;
                    }
                    else
                    {
                        lastValue = v;
                    }
                }

                // Compacts the list once after marking, before the Y pass measures its range.
                sampledData.RemoveAll(p => p == null);
            }

            if (toleranceRatioY > 0.0)
            {
                // The Y range is taken over the points that survived the X pass, not over the raw
                // input.
                var threshold = rangeFuncY(sampledData.Select(p => p.Item2)) * toleranceRatioY;
                
                // Starts at 1 because the first Y is never changed. This pass keeps the point
                // count.
                for (var i = 1; i < sampledData.Count; ++i)
                {
                    // Reads the previous entry after any replacement made on the last iteration,
                    // so a flattened Y carries forward. Small steps accumulate until their total
                    // drift reaches the threshold.
                    var lastData = sampledData[i - 1];
                    var currentData = sampledData[i];

                    // Only the magnitude matters, so rises and falls are treated alike.
                    var delta = Math.Abs(funcSubtractionY(currentData.Item2, lastData.Item2));

                    // Differences equal to or above the threshold keep their own Y. When all Y are
                    // equal the threshold is 0, nothing is below it, and nothing changes.
                    if (!(delta.CompareTo(threshold) < 0)) continue;

                    // Keeps X and copies the previous Y. Example: Y = 0, 0.4, 0.8, 1.2, 10 with
                    // threshold 1 becomes 0, 0, 0, 1.2, 10, since 1.2 − 0 is not below 1.
                    sampledData[i] = new Tuple<TypeX, TypeY>(currentData.Item1, lastData.Item2);
                }
            }
            
            return sampledData;
        }

        /// <summary>
        /// Each overload passes the same lambdas. Addition with a double yields a double,
        /// subtraction is widened to double, and range is |max − min| of the axis values. Max and
        /// Min each enumerate the projected sequence.
        /// </summary>
        public static List<Tuple<double, double>> SampleData(
            this IEnumerable<Tuple<double, double>> rawData, 
            double toleranceRatioX, 
            double toleranceRatioY)
        {
            return SampleDataAbstractly<double, double>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<float, float>> SampleData(
            this IEnumerable<Tuple<float, float>> rawData, 
            double toleranceRatioX, 
            double toleranceRatioY)
        {
            return SampleDataAbstractly<float, float>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        /// <summary>
        /// Integer subtraction is done in int and only then widened to double, both for the Y delta
        /// and the range.
        /// </summary>
        public static List<Tuple<int, int>> SampleData(
            this IEnumerable<Tuple<int, int>> rawData, 
            double toleranceRatioX, 
            double toleranceRatioY)
        {
            return SampleDataAbstractly<int, int>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        /// <summary>
        /// Type arguments are inferred from rawData here. The lambdas are identical to the
        /// explicit-typed overloads.
        /// </summary>
        public static List<Tuple<long, long>> SampleData(
            this IEnumerable<Tuple<long, long>> rawData, 
            double toleranceRatioX, 
            double toleranceRatioY)
        {
            return SampleDataAbstractly(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        /// <summary>
        /// Mixed-type overloads apply each lambda to its own axis type, so X arithmetic follows
        /// TypeX and Y arithmetic follows TypeY.
        /// </summary>
        public static List<Tuple<double, int>> SampleData(this IEnumerable<Tuple<double, int>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<double, int>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<double, float>> SampleData(this IEnumerable<Tuple<double, float>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<double, float>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<double, long>> SampleData(this IEnumerable<Tuple<double, long>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<double, long>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<float, double>> SampleData(this IEnumerable<Tuple<float, double>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<float, double>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<float, int>> SampleData(this IEnumerable<Tuple<float, int>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<float, long>> SampleData(this IEnumerable<Tuple<float, long>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<float, long>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<int, double>> SampleData(this IEnumerable<Tuple<int, double>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<int, double>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<int, float>> SampleData(this IEnumerable<Tuple<int, float>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<int, long>> SampleData(this IEnumerable<Tuple<int, long>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<int, long>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<long, double>> SampleData(this IEnumerable<Tuple<long, double>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly<long, double>(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        public static List<Tuple<long, float>> SampleData(this IEnumerable<Tuple<long, float>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }

        /// <summary>
        /// Last pairing. Together with the others it covers all sixteen ordered combinations of
        /// double, float, int and long.
        /// </summary>
        public static List<Tuple<long, int>> SampleData(this IEnumerable<Tuple<long, int>> rawData, double toleranceRatioX, double toleranceRatioY)
        {
            return SampleDataAbstractly(rawData, toleranceRatioX, toleranceRatioY,
                (d1, d2) => d1 + d2,
                (d1, d2) => d1 - d2,
                points =>
                    Math.Abs(points.Max() - points.Min()),
                points =>
                    Math.Abs(points.Max() - points.Min()));
        }
    }
}
