/*
 * Declares time zone setting and lookup by TimeZoneTypes value or by name. It also returns the
 * current zone as a string and a list from GetFenrevioTimeZones.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.TimeZone
{
    public interface ITimeZoneService
    {
        Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone);
        AvailableTimeZone GetTimeZoneFromType(TimeZoneTypes type);
        AvailableTimeZone GetTimeZoneFromString (string timeZoneName);
        string GetCurrentTimeZone ();

        List<AvailableTimeZone> GetFenrevioTimeZones();
    }
}
