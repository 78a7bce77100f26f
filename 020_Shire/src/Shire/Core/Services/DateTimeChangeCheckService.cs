/*
 * Logs a trace whenever the wall clock jumps by more than a minute, forward or backward, between
 * the one-second polls started in the constructor.
 */
using fenreVio.Logger;
using Shire.Core.Util.Extensions;
using System;
using System.Reactive.Linq;
using Pelrenia.Core.Util;

namespace Shire.Core.Services
{
    public class DateTimeChangeCheckService : IDateTimeChangeCheckService
    {
        private const int MaxSecondsTimeChange = 60;
        private DateTime lastDateTime;
        private readonly IDisposable tickSub;

        public DateTimeChangeCheckService()
        {
            tickSub = Observable.Interval(TimeSpan.FromSeconds(1))
                .SubscribeWithErrorLogging(_ => CheckTimeChange());
        }

        private void CheckTimeChange()
        {
            // lastDateTime starts at DateTime.MinValue, so the first tick always exceeds the limit
            // and logs as ahead.
            var currentTime = DateTime.Now;
            var timeDifference = currentTime.Subtract(lastDateTime);

            // Example: a reading 90 seconds earlier than the last one shows as 0:00:01:30 with the
            // word behind. A normal tick differs by about one second and logs nothing.
            if (Math.Abs(timeDifference.TotalSeconds) > MaxSecondsTimeChange)
            {
                var behindOrAhead = currentTime < lastDateTime ? "behind" : "ahead of";
                Log.Trace(
                    "Settings",
                    $"DateTime was changed, current time is {timeDifference.Duration():d\\:hh\\:mm\\:ss} {behindOrAhead} previous time");
            }

            lastDateTime = currentTime;
        }
    }
}
