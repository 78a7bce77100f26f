namespace Shire.Core
{
    /// <summary>
    /// Tags a log message.
    /// 
    /// New logging tags must be added to the class here.
    /// </summary>
    public static class LogTags
    {
        /// <summary>
        /// Tag for analytics messages.
        /// </summary>
        public const string Analytics = "Analytics";

		/// <summary>
		/// Tag for api messages.
		/// </summary>
		public const string Api = "Api";

        /// <summary>
        /// Tag for logging messages pertaining to BLE.
        /// </summary>
        public const string Ble = "Ble";

        /// <summary>
        /// Tag for logging messages pertaining to BLE data.
        /// </summary>
        public const string BleData = "BleData";

        /// <summary>
        /// Tag for logging messages pertaining to charting. The value is the text stored with each
        /// entry, so renaming it breaks existing log filters.
        /// </summary>
        public const string Charting = "Charting";

        /// <summary>
        /// Tag for logging messages pertaining to connections.
        /// </summary>
        public const string Connection = "Connection";

        /// <summary>
        /// Tag for logging messages pertaining to device admin data processing.
        /// </summary>
        public const string DeviceAdmin = "DeviceAdmin";

        /// <summary>
        /// Tag for logging messages pertaining to map drawing.
        /// </summary>
        public const string DrawMap = "DrawMap";

        /// <summary>
        /// Tag for logging messages pertaining to feature flag manager.
        /// </summary>
        public const string FeatureFlags = "FeatureFlags";

        /// <summary>
        /// Tag for logging messages pertaining to fit pro processing.
        /// </summary>
        public const string FitPro = "FitPro";

        /// <summary>
        /// Tag for logging messages pertaining to inter-process communications.
        /// </summary>
        public const string Ipc = "Ipc";

        /// <summary>
        /// Tag for log messages originating from the MvvmCross platform.
        /// </summary>
        public const string MvxTrace = "MvxTrace";

		/// <summary>
		/// Tag for navigation events which is sent to analytics.
		/// </summary>
		public const string Navigation = "Navigation";

        /// <summary>
        /// Tag for settings events.
        /// </summary>
        public const string Settings = "Settings";

        /// <summary>
        /// Tag for logging messages pertaining to app updating.
        /// </summary>
        public const string Updating = "Updating";

        /// <summary>
        /// Tag for logging messages pertaining to video.
        /// </summary>
        public const string Video = "Video";

        /// <summary>
        /// Tag for logging messages pertaining to web views.
        /// </summary>
        public const string WebView = "WebView";

        /// <summary>
        /// Tag for logging messages pertaining to Wi-Fi.
        /// </summary>
        public const string Wifi = "Wifi";

        /// <summary>
        /// Tag for logging messages pertaining to workout progress.
        /// </summary>
        public const string Workout = "Workout";

		/// <summary>
		/// Tag for logging messages pertaining to images.
		/// </summary>
		public const string Images = "Images";
    }
}
