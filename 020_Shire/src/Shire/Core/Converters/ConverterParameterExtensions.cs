namespace Shire.Core.Converters
{
    public static class ConverterParameterExtensions
    {
        /// <summary>
        /// A converter parameter read as a bool: a bool as it is, a bindable field (INC&lt;bool&gt;, e.g. a view
        /// model's IsMetric) as its value now, a string as "true"/"false", anything else (or null) as the default.
        /// </summary>
        public static bool GetBool(this object parameter, bool defaultValue)
        {
            if (parameter is bool value) return value;
            if (parameter is MvvmCross.FieldBinding.INC<bool> field) return field.Value;
            if (parameter is string text && bool.TryParse(text, out var parsed)) return parsed;
            return defaultValue;
        }
    }
}
