using Android.Content;
using Android.Util;

namespace Wolf.Android.Util
{
    /// <summary>
    /// Utility class that makes it easy to convert android pixel measurements (dp float) to pixels (int)
    /// </summary>
    public class DisplayMetricsUtil
    {
        /// <summary>
        /// Converts DP (density independent pixels) to pixels
        /// </summary>
        /// <returns>The pixel value to display.</returns>
        /// <param name="context">The android context object.</param>
        /// <param name="dp">DP.</param>
        public static int DpToPx(Context context, int dp)
        {
            // A null context gives null metrics to ApplyDimension.
            var displayMetrics = context?.Resources?.DisplayMetrics;
            // The cast truncates; for example 10 dp at density 1.5 gives 15 px, and 3 dp at 1.5
            // gives 4 from 4.5.
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, dp, displayMetrics);
        }
    }
}
