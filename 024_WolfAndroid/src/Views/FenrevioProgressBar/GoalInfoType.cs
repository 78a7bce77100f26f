/*
 * Defines a fixed set of goal display kinds, each bundling an icon resource, an image-height
 * dimension resource, a value formatter, and title and label strings. The static constructor
 * builds the five shared instances once and stores them in a list. The list order sets the integer
 * index that From resolves, so a layout attribute number selects a kind. GoalInfoView reads these
 * fields to fill its title, label, value text and image.
 */
using System.Collections.Generic;
using fenreVio.Formatters;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.FenrevioProgressBar
{
    public sealed class GoalInfoType
    {
        public int ImageResId { get; set; }
        public string Label {get;set;}
        public string Title { get; set; }
        public int ImageHeightResId { get; set; }
        public IValueFormatter ValueFormat { get; set; }

        public static readonly GoalInfoType Time;
        public static readonly GoalInfoType Distance;
        public static readonly GoalInfoType Pace;
        public static readonly GoalInfoType Calories;
        public static readonly GoalInfoType AvgPace;

        /// <summary>
        /// Insertion order defines the index: Time is 0, Distance 1, Pace 2, Calories 3 and AvgPace
        /// 4.
        /// </summary>
        private static readonly List<GoalInfoType> infoTypes;

        static GoalInfoType()
        {
            infoTypes = new List<GoalInfoType>();
            Time = new GoalInfoType(Resource.Drawable.icon_stopwatch, ValueFormatters.SecondsFormatter, AppStrings.time, AppStrings.TIME_ELAPSED, Resource.Dimension.goal_time_height);
            infoTypes.Add(Time);

            Distance = new GoalInfoType(Resource.Drawable.icon_current_speed, ValueFormatters.DecimalFormatter, AppStrings.route_distance, AppStrings.MILES, Resource.Dimension.goal_distance_height);
            infoTypes.Add(Distance);

            Pace = new GoalInfoType(Resource.Drawable.icon_pace_heart_rate_icon, ValueFormatters.SecondsFormatter, AppStrings.flipper_pace, AppStrings.min_per_mile, Resource.Dimension.goal_pace_height);
            infoTypes.Add(Pace);

            Calories = new GoalInfoType(Resource.Drawable.icon_calories, ValueFormatters.IntegerFormatter, AppStrings.calories, AppStrings.flipper_calories_burned, Resource.Dimension.goal_calories_height);
            infoTypes.Add(Calories);

            AvgPace = new GoalInfoType(Resource.Drawable.icon_stopwatch_small, ValueFormatters.SecondsFormatter, AppStrings.average_pace, AppStrings.min_per_mile, Resource.Dimension.distance_info_year_height);
            infoTypes.Add(AvgPace);
        }

        /// <summary>
        /// Note the argument order is title, then label: for Time, Title becomes AppStrings.time
        /// and Label becomes AppStrings.TIME_ELAPSED.
        /// </summary>
        private GoalInfoType(int imageResId, IValueFormatter valueFormat, string title, string label, int imageHeightResId)
        {
            ImageResId = imageResId;
            ValueFormat = valueFormat;
            Title = title;
            Label = label;
            ImageHeightResId = imageHeightResId;
        }

        /// <summary>
        /// Looks the kind up by its position in infoTypes. An index outside 0 to 4 makes the List
        /// indexer throw ArgumentOutOfRangeException, so From(5) fails rather than returning null.
        /// </summary>
        public static GoalInfoType From(int index)
        {
            return infoTypes[index];
        }
    }
}
