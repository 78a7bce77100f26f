using System;
using System.Collections.Generic;
using System.Linq;
using fenreVio.Logger;

namespace Shire.Core.Extensions
{
    public static class ListExtensions
    {
        /// <summary>
        /// Disposes each item, nulls its slot, then clears the list. A null list is ignored. The
        /// disposal callback must accept null items if the list holds any.
        /// </summary>
        public static void ClearWithDisposal<T>(this IList<T> list, Action<T> disposal) where T : class
        {
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    disposal(list[i]);
                    list[i] = null;
                }

                list.Clear();
            }
        }

        /// <summary>
        /// Finds the maximum by heart rate method.  
        /// This method looks at consecutive points and tries to find the heart rate that is around a plateau
        /// This method can help elminate the "one spurious reading" of a high heart rate.
        /// </summary>
        /// <returns>The maximum by heart rate method.</returns>
        /// <param name="list">List.</param>
        /// <param name="valueTolerance">Value tolerance.</param>
        /// <param name="minimumSamples">Minimum samples.</param>
        public static int FindMaximumByHeartRateMethod(this IList<int> list, int valueTolerance = 1, int minimumSamples = 3)
        {
            if (list.Count == 0)
            {
                throw new ArgumentException($"{nameof(FindMaximumByHeartRateMethod)} input list must have at least one element");
            }

            // keeps everything simple if using default arguments
            var totalSearchWindow = (2 * minimumSamples) - 1;
            // Half-width of the window. With the default of 3, that is 2 on each side of a 5-value
            // window.
            var indexStart = minimumSamples - 1;

            // If we have less elements than our search window, just return max value
            if (list.Count <= totalSearchWindow)
            {
                return list.Max();
            }

            // Setup our loop
            var resultMax = 0;
            var itemsInWindow = new List<int>();
            var itemToCompare = 0;

            for (var x = indexStart; x < list.Count - indexStart; ++x)
            {
                itemToCompare = list[x];

                // Gets all the items in the window around the item
                for (var i = x - indexStart; i <= x + indexStart; ++i)
                {
                    var distanceFromItemToCenter = Math.Abs(list[i] - itemToCompare);

                    if (distanceFromItemToCenter <= valueTolerance)
                    {
                        itemsInWindow.Add(list[i]);
                    }
                }

                // Check to make sure we have enough elements that are near this item
                if (itemsInWindow.Count > minimumSamples)
                {
                    // Get the max of those elements
                    var maxInList = itemsInWindow.Max();

                    // Check to make sure the max value is higher than our current max
                    resultMax = Math.Max(maxInList, resultMax);
                }

                // Clear all items in the list
                itemsInWindow.Clear();
            }

            // If we never found anything, just return the max value
            if (resultMax == 0)
            {
                resultMax = list.Max();
                Log.Trace("Workout", $"Unable to find a maximum by Heart Rate Method. Using simple maximum {resultMax}");
            }

            return resultMax;
        }
    }
}
