using System.Collections.Generic;
using System.Linq;

using fenreVio.Logger;
using Shire.Core.TimeZone;

using Java.Util;
using Android.Content;
using Android.App;

namespace Shire.Android.TimeZone
{
    /// <summary>
    /// Used to set the system time zone.
    /// </summary>
    public class TimeZoneService : ITimeZoneService
    {
        private readonly AlarmManager alarmMan;
        private readonly string[] systemTimeZones;
        public Context Context { get; }

        public TimeZoneService(AlarmManager alarm, Context applicationContext)
        {
            alarmMan = alarm;
            Context = applicationContext;
            // Cached once per service; SetTimeZone checks requested ids against this list instead
            // of asking Java each call.
            systemTimeZones = Java.Util.TimeZone.GetAvailableIDs();
        }

        /// <summary>
        /// Gets a list of the time zones.
        /// </summary>
        /// <returns>The time zones.</returns>
        public List<string> GetTimeZones()
        {
            return System.TimeZoneInfo.GetSystemTimeZones().Select(x => x.DisplayName).ToList();
        }

        /// <summary>
        /// Sets the time zone.
        /// </summary>
        /// <returns><c>true</c>, if time zone was set, <c>false</c> otherwise.</returns>
        /// <param name="timeZone">Time zone.</param>
        public bool SetTimeZone(string timeZone, int offset)
        {
            // Only ids Java knows are passed straight through; anything else falls back to a zone
            // chosen by offset.
            if (systemTimeZones.Contains(timeZone))
            {
                alarmMan.SetTimeZone(timeZone);
            }
            else
            {
                Log.Error("Settings", $"Error Setting Time Zone {timeZone}", null);
                // Offset is in hours and Java wants milliseconds, so 2 becomes 7,200,000. Takes
                // the first id at that raw offset, or null if none exists.
                var timezoneId = Java.Util.TimeZone.GetAvailableIDs(offset * 60 * 60 * 1000).FirstOrDefault();
                if (timezoneId == null)
                {
                    return false;
                }
                alarmMan.SetTimeZone(timezoneId);
            }
            // Reports success whenever a zone was set, including when the fallback path is taken.
            return true;
        }
    }
}
