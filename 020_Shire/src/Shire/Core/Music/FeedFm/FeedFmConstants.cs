/*
 * States an audio player can report, and the keys for reading a station's metadata.
 */
namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// Several values are pauses with different causes, such as headphone removal, fueling and
    /// pairing, so code can tell them apart.
    /// </summary>
    public enum AudioPlayerState
    {
        AvailableOfflineOnly,
        Paused,
        PausedDisabled,
        PausedTemporary,
        PausedByHeadphoneRemoval,
        Playing,
        Ready,
        Stalled,
        Unavailable,
        Uninitialized,
        Waiting,
        RequestingSkip,
        Complete,
        Interrupted,
        Disconnected,
        ReadyToPlay,
        FuelingPaused,
        PairingPaused,
        WaitingForItem
    }

    /// <summary>
    /// Lookup keys for station metadata; the constant names are PascalCase while the strings are
    /// camelCase, so TFSTrainerId is "tfsTrainerId".
    /// </summary>
    public static class AudioPlayerStationMetadataKeys
    {
        public const string Id = "id";
        public const string Genres = "genres";
        public const string DisplayName = "displayName";
        public const string InternalName = "internalName";
        public const string IsDomestic = "isDomestic";
        public const string IsProduction = "isProduction";
        public const string IsSelectableStation = "isSelectableStation";
        public const string SortOrder = "sortOrder";
        public const string TranslatedNames = "translatedNames";
        public const string FirstPlay = "firstPlay";
        public const string HasListened = "hasListened";
        public const string TFSTrainerId = "tfsTrainerId";
        public const string OverridesUserPreference = "overridesUserPreference";
    }
}
