using System;
using MvvmCross.Platform.Converters;
using fenreVio.Extensions;
using System.Globalization;

namespace Wolf.Core.Converters {
    
    /// <summary>
    /// Display is passed through unchanged; formatting happens only when the user edits.
    /// </summary>
    public class ActivationCodeValueConverter : MvxValueConverter<String, string>
    {
        #region Overrides of MvxValueConverter<String,string>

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
            // Null becomes empty so the text field never receives null.
            return value ?? "";
        }
            
        /// <summary>
        /// Formats user input on the way back into the view model; a null value is passed straight
        /// to the extension.
        /// </summary>
        protected override string ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToFormattedActivationCode();
        }

        #endregion
    }
}
