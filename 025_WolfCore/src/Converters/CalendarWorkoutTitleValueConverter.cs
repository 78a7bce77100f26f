using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters {
    
    public class CalendarWorkoutTitleValueConverter : MvxValueConverter<string, string>
    {
        #region Overrides of MvxValueConverter<string,string>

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
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            // Blank or whitespace titles, including null, fall back to the manual workout title so
            // the calendar never shows an empty heading.
            if(String.IsNullOrWhiteSpace(value)) {
                value = AppStrings.calendar_manual_workout_title;
            }

            // ToUpper uses the current culture.
            return value.ToUpper();
        }

        #endregion
    }
}
