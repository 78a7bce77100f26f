/*
 * Estimates rower strokes from stroke rate and time, and distance from strokes and height.
 */
namespace Pelrenia.Core.Util
{
    public static class RowerEstimator
    {
        public static double CalculateEstimatedStrokeCount(double spm, double seconds) => spm * seconds / 60.0;
        public static double CalculateEstimatedDistance(double estimatedStrokeCount, double height) => estimatedStrokeCount * 8.0 * height / 1.75;
        /// <summary>
        /// Example: 30 spm for 60 seconds gives 30 strokes, times 8 times height 1.75 over 1.75
        /// gives 240.
        /// </summary>
        public static double CalculateEstimatedDistance(double spm, double seconds, double height) => CalculateEstimatedDistance(CalculateEstimatedStrokeCount(spm, seconds), height);
    }
}
