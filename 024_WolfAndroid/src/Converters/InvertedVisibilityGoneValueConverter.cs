using Shire.Android.Converters;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// Gone when the value holds (true, a non-empty string, a non-zero number, any other object), shown when it does not.
    /// </summary>
    public class InvertedVisibilityGoneValueConverter : VisibilityGoneValueConverter
    {
        public InvertedVisibilityGoneValueConverter() : base(invert: true)
        {
        }
    }
}
