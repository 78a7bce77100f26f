/*
 * Lists time zone names and sets one together with an int offset, returning a bool.
 */
using System.Collections.Generic;

namespace Shire.Core.TimeZone
{
    public interface ITimeZoneService
    {
        List<string> GetTimeZones();
        bool SetTimeZone(string timezone, int offset);
    }
}
