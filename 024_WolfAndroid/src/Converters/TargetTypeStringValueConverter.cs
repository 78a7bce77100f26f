/*
 * Turns a workout TargetType into its localized label for binding. Calories, meters and seconds
 * each get their own label, and any other value falls back to the generic workout string. Only the
 * forward conversion is provided.
 */
using System;
using System.Globalization;
using Android.Content;
using static fenreVio.Api.DataObjects.Workout;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;

namespace Wolf.Android.Converters
{
    public class TargetTypeStringValueConverter : MvxValueConverter<TargetType, string>
    {
		protected override string Convert(TargetType value, Type targetType, object parameter, CultureInfo culture)
		{
			switch (value)
			{
				case TargetType.Calories:
					return AppStrings.workout_type_calorie;

				case TargetType.Meters:
					return AppStrings.workout_type_distance;

				case TargetType.Seconds:
					return AppStrings.workout_type_time;
			}

			return AppStrings.workout;
		}
    }
}
