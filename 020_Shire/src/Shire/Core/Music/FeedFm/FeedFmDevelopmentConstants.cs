namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// All members are compile-time constants, so their values are baked into every caller at build
    /// time. Changing one needs a full rebuild, and there is no runtime override.
    /// </summary>
    public static class FeedFmDevelopmentConstants
    {
        /// <summary>
        /// Only add non-empty string value when testing REC feed in DEV environment.
        /// To turn on split audio, this value should be empty.
        /// </summary>
        public const string ForcedTSSId = "";

        /// <summary>
        /// When true, debugger will clear hasReceivedStationFirstTime to force first time assignment.
        /// </summary>
        public const bool AutoResetClientId = false;

        /// <summary>
        /// When true, debugger will clear hasReceivedStationFirstTime to force first time assignment in the first time the user starts the app.
        /// </summary>
        public const bool AutoResetClientIdFirstTimeOnly = false;

        public const bool ForceTestFeedFmEnv = false;

        public const bool AllowTSSOnBle = false;

        public const bool TreatTSSFlagAsEnabled = false;

        public const bool UseForcedTSSIdForVODWorkouts = false;
    }
}
