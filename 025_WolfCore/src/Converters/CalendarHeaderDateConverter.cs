using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters {

    /// <summary>
    /// Relative day words apply only within one day of now; everything else uses the long date
    /// pattern.
    /// </summary>
    public class CalendarHeaderDateConverter : MvxValueConverter<DateTime, string>
    {
        #region Overrides of MvxValueConverter<DateTime,string>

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
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the date parts are compared, so time of day and Kind are ignored; DateTime.Now
            // uses the device's local clock.
            if(DateTime.Now.Date == value.Date)
                return AppStrings.Today;

            if (DateTime.Now.Date.AddDays(-1) == value.Date)
                return AppStrings.Yesterday;

            if (DateTime.Now.Date.AddDays(1) == value.Date)
                return AppStrings.Tomorrow;

            // "D" formats with the current thread culture, not the culture argument.
            return value.ToString("D");
        }

        #endregion
    }
}
