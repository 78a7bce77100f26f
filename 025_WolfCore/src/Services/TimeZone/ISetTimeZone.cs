/*
 * Declares an asynchronous time zone change that reports success as a bool.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services.TimeZone
{
    public interface ISetTimeZone
    {
        Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone);
    }
}
