/*
 * Changes the time zone by handing the AvailableTimeZone to ISendTimeZone and returning its
 * success flag unchanged. ConfigureAwait(false) avoids resuming on the caller's context.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;
using Wolf.Core.Services.TimeZone;

namespace Wolf.Android.Ipc.Methods
{
    public class SetTimeZone : ISetTimeZone
    {
        private readonly ISendTimeZone _sendTimeZone;

        public SetTimeZone(ISendTimeZone sendTimeZone)
        {
            _sendTimeZone = sendTimeZone;
        }

        public async Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone)
        {
            bool result = await _sendTimeZone.SetTimeZoneAsync( timeZone ).ConfigureAwait( false );

            return result;
        }
    }
}
