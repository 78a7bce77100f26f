using Android.Views;

namespace Shire.Android.Converters
{
    /// <summary>
    /// As VisibilityGoneValueConverter, but a hidden view keeps its place in the layout (Invisible).
    /// </summary>
    public class VisibilityInvisibleValueConverter : VisibilityGoneValueConverter
    {
        public VisibilityInvisibleValueConverter(bool invert = false) : base(invert)
        {
        }

        protected override ViewStates HiddenState => ViewStates.Invisible;
    }
}
