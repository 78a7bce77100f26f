/*
 * Extension methods that return MvvmCross binding target names as strings, so bindings can be
 * written against a typed view; the view argument is never read and only selects the overload.
 */
namespace Shire.Android.Controls
{
    using global::Android.Views;
    using global::Android.Widget;

    public static class MvxBindingHelpers
    {
        public static string ClickEvent(this View view) => "Click";

        public static string ItemClickEvent(this AdapterView view) => "ItemClick";

        public static string FocusChangedEvent(this View view) => "FocusChanged";

        public static string ItemClickEvent(this AutoCompleteTextView view) => "ItemClick";

        public static string Text(this View view) => "Text";

        public static string BindDrawableName(this MvvmCross.Binding.Droid.Views.MvxImageView imageView) => "DrawableName";
    }
}
