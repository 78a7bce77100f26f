using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using Shire.Core.LaunchDarkly;

namespace Shire.Core.Services
{
    /// <summary>
    /// Flags can be synced from remote and also toggled locally.
    /// </summary>
    public interface IFeatureFlagManager
    {
        /// <summary>
        /// By default a sync may be skipped if one ran recently; pass true to force it.
        /// </summary>
        Task SyncRemoteFlags(bool ignoreRecentSync = false);
        bool IsFeatureEnabled(FeatureFlags flag);
        /// <summary>
        /// defaultValue answers for a flag the sync has not set.
        /// </summary>
        bool IsFeatureEnabled(FeatureFlags flag, bool defaultValue);
        bool GetBool(FeatureFlags flag, bool defaultValue = false);
        void ToggleFeature(FeatureFlags flag, bool enable);
        string GetString(FeatureFlags flag);
        /// <summary>
        /// The fallback defaults to 0.
        /// </summary>
        int GetInt(FeatureFlags flag, int fallback = 0);
        IDictionary<string, string> GetAllUsedFlags();
        /// <summary>
        /// A value set here (secret settings) holds until the next sync replaces it.
        /// </summary>
        void SetBoolFlagTemporarily(FeatureFlags flag, bool value);
        void SetStringFlagTemporarily(FeatureFlags flag, string value);
        void SetIntFlagTemporarily(FeatureFlags flag, int value);
        /// <summary>
        /// Emits the flag dictionary when URL values are updated.
        /// </summary>
        IObservable<IDictionary<string, string>> WhenUrlsUpdated { get; }

        /// <summary>
        /// Where the sync of the current user's flags stands: NotStarted while one runs, then Succeeded or Failed
        /// (the last state is replayed to a new subscriber).
        /// </summary>
        IObservable<LaunchDarklySyncState> UserSynced { get; }
    }
}
