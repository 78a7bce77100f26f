/*
 * Carries one heart-rate zone snapshot: the time, the current bpm and its zone, whether it matches
 * or has reached the target zone, the resting rate, the reserve, scale data and a bpm range.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Gateway.DataObjects;

namespace Shire.Core.Services
{
    public class HRZoneUpdate
    {
        /// <summary>
        /// Most setters are internal, so only this assembly fills them. TargetZone, ScaleState,
        /// BpmRange and SuppressNotificationOnUpdate can be set by any caller.
        /// </summary>
        public TimeSpan CurrentAt { get; internal set; }

        public int CurrentBpm { get; internal set; }

        public int CurrentBpmZoneNum { get; internal set; }

        public bool CurrentBpmMatchesTargetZone { get; internal set; }

        public bool HasAchievedCurrentZone { get; internal set; }

        public UserHeartRateZone TargetZone { get; set; }

        public int RestingHR { get; internal set; }

        public int HRReserve { get; internal set; }

        public int CurrScale { get; internal set; }

        public WorkoutScaleState ScaleState { get; set; }

        public List<int> BpmRange { get; set; }

        public bool SuppressNotificationOnUpdate { get; set; }
    }
}
