namespace Shire.Core.Source.Services.ConnectivityService
{
    /// <summary>
    /// The values tell apart having a link and having internet access.
    /// </summary>
    public enum ConnectivityStatus
    {
        /// <summary>
        /// Internet means full internet access is available.
        /// </summary>
        Internet,

        // wifi/cellular data = connected, however internet is not available
        // i.e. in airplane mode with wifi turned on
        InternetNoAccess,
        /// <summary>
        /// i.e. home wifi w/ no data or when in Airplane mode with Wifi on but no WiFi connection
        /// </summary>
        Local,

        /// <summary>
        /// ConstrainedInternet means there is internet, but on a low-data connection.
        /// </summary>
        ConstrainedInternet, //low data mode
        None, //airplane mode / data turned off
        /// <summary>
        /// Unknown means the status could not be determined.
        /// </summary>
        Unknown,
        Connected,
        ConnectedNoData,
        ConnectedLocalOnly,
        ConnectedConstrained,
        Disconnected,
        Offline
    }
}
