/*
 * Holds one competitor's display details, rank, current value, progress bar figures and per-second
 * distance points; ParticipantStats wraps the distance list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shire.Core.Util;

namespace Shire.Core.Services.Competition
{
    public class CompetitionParticipant
    {
        /// <summary>
        /// A new identifier is generated for each instance, independent of UserId.
        /// </summary>
        public string Guid { get; } = System.Guid.NewGuid().ToString();
        public string UserId { get; set; }
        public string Name { get; set; }
        public string AvatarUrl { get; set; }
        public string Gender { get; set; }
        public int Age { get; set; }
        public ParticipantType Type { get; set; }
        public int Rank { get; set; }
        public double Value { get; set; }
        public double ProgressPercent { get; set; }
        public double ProgressOpacity { get; set; }
        public ParticipantStats Stats { get; set; }

        /// <summary>
        /// The last recorded distance value, or 0 when the stats, the list or its points are
        /// missing.
        /// </summary>
        public double TotalDistance => Stats?.Distance?.LastOrDefault()?.Value ?? 0.0;
    }

    public class ParticipantStats
    {
        public ParticipantStats()
        {
            Distance = new List<StatDataPoint>();
        }

        public List<StatDataPoint> Distance { get; set; }
    }
}
