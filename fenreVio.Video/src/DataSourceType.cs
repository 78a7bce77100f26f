namespace fenreVio.Video
{
    /// <summary>
    /// The library types to be used when creating a player.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// Use the platform default data source. Note on Android this could be Cronet or OkHttp (Xamarin),
        /// on iOS this is a relatively simple HTTP request.
        /// </summary>
        Default,

        /// <summary>
        /// Supported Android only. Use Cronet library to fetch media content.
        /// </summary>
        Cronet,

        /// <summary>
        /// No type was chosen (an unset or unknown setting); the player uses the default.
        /// </summary>
        None
    }
}
