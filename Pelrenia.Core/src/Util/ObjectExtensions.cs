namespace Pelrenia.Core.Util
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// True for the built-in numeric types; null, strings and enums are not numbers.
        /// </summary>
        public static bool IsNumber(this object value)
        {
            return value is sbyte || value is byte || value is short || value is ushort || value is int ||
                   value is uint || value is long || value is ulong || value is float || value is double ||
                   value is decimal;
        }
    }
}
