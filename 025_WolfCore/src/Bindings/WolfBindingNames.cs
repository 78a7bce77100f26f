/*
 * String constants that name custom view bindings, one constant per binding; each value spells out
 * its member name.
 */
namespace Wolf.Core.Bindings
{
    /// <summary>
    /// Because these are const, their strings are copied at build time into every assembly that
    /// uses them. A changed value only takes effect in assemblies rebuilt against it.
    /// </summary>
    public static class WolfBindingNames
    {
        public const string Visibility = "Visibility";
        public const string Message = "Message";
        public const string ActivationCode = "ActivationCode";
        public const string AlertMessage = "AlertMessage";
        public const string DashboardTile = "DashboardTile";
        public const string CenterMap = "CenterMap";
        public const string ToolBoxMode = "ToolBoxMode";
        public const string ButtonImage = "ButtonImage";
        public const string RatingContainer = "RatingContainer";
        public const string DisplayMessageToUser = "DisplayMessageToUser";
        public const string RatingBarCommand = "RatingBarCommand";
        public const string ImageViewFromBytes = "ImageViewFromBytes";
        public const string ImageViewFromResource = "ImageViewFromResource";
        public const string UpdateSearchResults = "UpdateSearchResults";
        public const string LogScreenRating = "LogScreenRating";
        public const string OnBoolChanged = "OnBoolChanged";
        public const string SwitchFromResource = "SwitchFromResource";
        public const string BuiltInCategories = "BuiltInCategories";
        public const string SettingsMessage = "SettingsMessage";
        /// <summary>
        /// Swipe, SwipeLeft and SwipeRight are three separate names, not one name with a direction.
        /// </summary>
        public const string Swipe = "Swipe";
        public const string SwipeLeft = "SwipeLeft";
        public const string SwipeRight = "SwipeRight";

    }
}
