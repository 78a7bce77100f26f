/*
 * Formats a calendar workout's distance as text by handing the number to one of two shared
 * double-to-string converters. Which one is used depends on the workout's distance display type.
 */
using System;
using System.Globalization;
using Shire.Core.Converters;
using Wolf.Core.DisplayModels;
using MvvmCross.Platform.Converters;
using Wolf.Core.Models;

namespace Wolf.Core.Converters {
    
    public class CalendarWorkoutDistanceConverter : MvxValueConverter<CalendarWorkoutModel, string>
    {
        /// <summary>
        /// Built with 2 as its first argument, against 0 for the meters converter below; it is
        /// static, so every instance of this converter shares it.
        /// </summary>
        private static readonly DoubleToStringValueConverter DistanceCommaConverter = new DoubleToStringValueConverter(2, true, true);

        private static readonly DoubleToStringValueConverter DistanceCommaConverterNoDecimals = new DoubleToStringValueConverter(0, true, true);

        #region Overrides of MvxValueConverter<CalendarWorkoutModel,string>

        /// <summary>
        /// What to do when converting
        /// </summary>
        /// <returns>
        /// The convert.
        /// </returns>
        /// <param name='value'>
        /// Value.
        /// </param>
        /// <param name='targetType'>
        /// Target type.
        /// </param>
        /// <param name='parameter'>
        /// Parameter.
        /// </param>
        /// <param name='culture'>
        /// Culture.
        /// </param>
        protected override string Convert(CalendarWorkoutModel value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any display type other than Meters takes this branch. The code reads
            // value.Model.DistanceType and value.Model.Distance without null checks, so a null
            // value or a null model throws here.
            if(value.Model.DistanceType.Value != WorkoutDisplayModel.DistanceDisplayType.Meters) {
                return (string)DistanceCommaConverter.Convert(
                    value.Model.Distance.Value, targetType, parameter, culture
               );
            }

            // Only the Meters display type reaches this converter, whose first argument is 0,
            // matching its NoDecimals name.
            return (string)DistanceCommaConverterNoDecimals.Convert(
                value.Model.Distance.Value, targetType, parameter, culture
           );
        }

        #endregion
    }
}
