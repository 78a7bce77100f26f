/*
 * Formats a calendar workout's calories as text, choosing a formatter by whether the workout's
 * state is Completed. The number itself always comes from value.Model.Calories.
 */
using System;
using System.Globalization;
using Shire.Core.Converters;
using MvvmCross.Platform.Converters;
using Wolf.Core.Models;

namespace Wolf.Core.Converters {
    
    public class CalendarWorkoutToEstimatedOrActualCaloriesStringValueConverter : MvxValueConverter<CalendarWorkoutModel, string>
    {
        #region Constants

        /// <summary>
        /// Both static converters in this file are built with the same arguments (0, true, true),
        /// so the two branches format the number with the same settings.
        /// </summary>
        private static readonly DoubleToStringValueConverter EstimatedConverter = new DoubleToStringValueConverter(0, true, true);

        private static readonly DoubleToStringValueConverter CommaConverter = new DoubleToStringValueConverter(0, true, true);

        #endregion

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
            // Every state except Completed, such as a planned workout, goes through
            // EstimatedConverter. Completed workouts go through CommaConverter. A null value or
            // model throws before either is reached.
            if(value.State.Value != CalendarWorkoutModel.EventState.Completed) {
                return (string) EstimatedConverter.Convert(
                    value.Model.Calories.Value, targetType, parameter, culture
               );
            }

            return (string) CommaConverter.Convert(value.Model.Calories.Value, targetType, parameter, culture);
        }

        #endregion
    }
}
