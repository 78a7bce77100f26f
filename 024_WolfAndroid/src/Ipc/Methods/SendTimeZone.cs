using System;
using System.Globalization;
using System.Threading.Tasks;
using Wolf.Android .Ipc.Interfaces;
using Wolf.Core.Services.TimeZone;

namespace Wolf.Android.Ipc.Methods
{
    /// <summary>
    /// Asks the device service to set the system time zone, sending the Android zone name and the
    /// UTC offset.
    /// </summary>
    public class SendTimeZone : BaseWolfIpcClient, ISendTimeZone
    {
        private const string MethodName = "SetTimeZone";

        public async Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone)
        {
            // A null reply counts as failure.
            bool success = (await ExecuteRemoteMethod<bool?>( MethodName, (timeZone.AndroidName, timeZone.UTCOffset))).GetValueOrDefault();

            if (success)
            {
                // This is to force it to reload the saved timezone every time
                // so it's handled no matter which place it got changed from
                CultureInfo.CurrentCulture.ClearCachedData();
                // Without this, TimeZoneInfo.Local keeps the zone it cached before the change.
                System.TimeZoneInfo.ClearCachedData();
            }

            return success;
        }

        
    }
}
