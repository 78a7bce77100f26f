/*
 * Joins the bound value and the converter parameter into one string. The order depends on
 * ConcatenationMode, and a space can be put between them. Afterwards the whole result can be
 * upper- or lower-cased.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
    public class StringConcatenationConverter : IMvxValueConverter
    {
        /// <summary>
        /// Append and Suffix are aliases for ParameterSecond, and Prepend is an alias for
        /// ParameterFirst, so a switch cannot tell the aliases apart.
        /// </summary>
        public enum StringConcatenationMode { ParameterSecond, ParameterFirst, Append = ParameterSecond, Suffix = ParameterSecond, Prepend = ParameterFirst }
        public enum StringTransformationMode { Default, Uppercase, Lowercase, UpperCase = Uppercase, Invalid = Default }

        /// <summary>
        /// By default the parameter comes before the value.
        /// </summary>
        public StringConcatenationMode ConcatenationMode { get; set; } = StringConcatenationMode.ParameterFirst;
        public bool SpaceSeparating { get; set; }
        public StringTransformationMode TransformationMode { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = "";
            switch (ConcatenationMode)
            {
                case StringConcatenationMode.ParameterSecond:
                    // For example, value "5", parameter "kg" and SpaceSeparating true give "5 kg".
                    // A null value or parameter formats as empty text.
                    result = string.Format("{0}{1}{2}", value, SpaceSeparating ? " " : "", parameter);
                    break;
                case StringConcatenationMode.ParameterFirst:
                    result = string.Format("{0}{1}{2}", parameter, SpaceSeparating ? " " : "", value);
                    break;
            }

            if (TransformationMode == StringTransformationMode.Lowercase)
            {
                // ToLower and ToUpper use the current culture. Default leaves the text unchanged.
                result = result.ToLower();
            }
            if (TransformationMode == StringTransformationMode.Uppercase)
            {
                result = result.ToUpper();
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the combined text unchanged, without splitting it.
            return value;
        }
    }
}
