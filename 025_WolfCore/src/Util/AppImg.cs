/*
 * Holds icon resource names for metrics such as calories, distance and heart rate as mutable
 * public static strings shared app-wide. Each value is the lowercase, underscore-separated form of
 * its field name.
 */
namespace Wolf.Core.Util
{
    public static class AppImg
    {
        public static string IcCalories = "ic_calories";
        public static string IcDistance = "ic_distance";
        public static string IcHeart = "ic_heart";
        public static string IcIncline = "ic_incline";
        public static string IcPace = "ic_pace";
        public static string IcResistance = "ic_resistance";
        public static string IcSpeed = "ic_speed";
        public static string IcTime = "ic_time";
        public static string IcWatts = "ic_watts";
        public static string IcGear = "ic_gear";
    }
}
