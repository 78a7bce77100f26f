/*
 * Lists the states a simulcast audio player can report, covering availability, loading, playing,
 * many separately named pause causes, errors and completion.
 */
namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// Simulcast audio states.
    /// </summary>
    public enum MusicState
    {
        /// <summary>
        /// Available is the first member, so it has value 0 and is what default(MusicState) or an
        /// unassigned field holds.
        /// </summary>
        Available,
        AvailableOfflineOnly,
        Complete,
        Idle,
        Loading,
        PausedManually,
        PausedForMusicRegion,
        PausedByHeadphoneRemoval,
        PausedDisabled,
        Playing,
        Ready,
        RequestingSkip,
        Stalled,
        Stopped,
        Unavailable,
        Uninitialized,
        Waiting,
        Off,
        Disconnected,
        ErrorUnhandled,
        TSSStartingSoonOrHolidayMix,
        UserDisabled,
        VideoMusicRegion,
        CooldownPause,
        Unknown,
        Slept,
        ManuallyPausedFromUser,
        ManuallyPausedFromFeedFm,
        ManuallyPausedFromFocusChange,
        ManuallyPausedFromError,
        Connecting,
        Notified,
        Idling,
        Error,
        Buffering,
        FocusLossTransient,
        Finished,
        NotLoaded,
        PauseError,
        PauseOffline,
        NotEnoughTracks,
        UserPause,
        StoppedDueToWorkoutComplete,
        /// <summary>
        /// Values continue in sequence, so AwaitingUserChoice is 43; inserting or reordering any
        /// member above shifts the numeric value of every later one.
        /// </summary>
        AwaitingUserChoice, BikeCoolDown, BikeTotalTimeAndPace, Default, Disabled, DisabledButMusicSelected, Discovery, HeroUpdated, Heroed, In, NetworkConnectionRequired, NoAdsAvailable, None, NotAvailable, NotHeroed, PaidAdvert, Pending, PlayingAvailable, PlayingForTheFirstTime, PremiumUserRequired, SimulcastPlayerRequired, StationsQueued, TrackComplete,
        /// <summary>
        /// Paused is an alias with PausedManually's value, so the two compare equal and cannot both
        /// be case labels in one switch.
        /// </summary>
        Paused = PausedManually
    }
}
