using System;
using fenreVio.Mathematics;

namespace Wolf.Core.Services.TimeZone
{
    /// <summary>
    /// A selectable clock time zone with a fixed whole-hour offset and a platform zone name.
    /// </summary>
    public class AvailableTimeZone
    {
        public AvailableTimeZone(TimeZoneTypes timeZoneType, string text, string androidName, int offset)
        {
            TimeZoneType = timeZoneType;
            Text = text;
            AndroidName = androidName;
            UTCOffset = offset;
        }

        public bool Selected { get; set; }

        public TimeZoneTypes TimeZoneType { get; }

        public string Text { get; }

        public int UTCOffset { get; }
        
        public string AndroidName { get; }

        //We dont want to grab the offset which is dependent on the time of the year, to prevent the possibility
        // that the time gets messed up in a race
        //Round to the nearest whole hour to guarantee we always get a match on time
        // Newfoundland = UTC-3:30 which rounds to -4
        public bool IsCurrentTimeZone => MathUtils.RoundToNearest(TimeZoneInfo.Local.BaseUtcOffset.TotalHours, 1) == UTCOffset;

        /// <summary>
        /// Two zones are equal when type and offset match; the text, the platform name and the
        /// selection state are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || GetType() != obj.GetType())
            {
                return false;
            }

            if (TimeZoneType.Equals(((AvailableTimeZone)obj).TimeZoneType))
            {
                return UTCOffset.Equals(((AvailableTimeZone)obj).UTCOffset);
            }

            return false;
        }

        /// <summary>
        /// Uses the same two fields as Equals so equal zones hash alike; unchecked lets the
        /// multiplication wrap around instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 3;
                var modulo = 29;
                hash = (hash * modulo) ^ TimeZoneType.GetHashCode();
                hash = (hash * modulo) ^ UTCOffset.GetHashCode();
                return hash;
            }
        }
    }
}
