/*
 * Asynchronous contract that takes an AvailableTimeZone and returns a bool.
 */
using System.Threading.Tasks;
using Wolf.Core.Services.TimeZone;

namespace Wolf.Android.Ipc.Interfaces
{
    public interface ISendTimeZone
    {
        Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone);
    }
}
