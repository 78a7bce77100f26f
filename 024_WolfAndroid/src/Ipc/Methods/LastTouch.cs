/*
 * Provides the time of the last touch by awaiting IGetLastTouch. ConfigureAwait(false) lets the
 * continuation run off the caller's synchronization context.
 */
using System;
using System.Threading.Tasks;
using Wolf.Android.Ipc.Interfaces;
using Wolf.Core.Interfaces;

namespace Wolf.Android.Ipc.Methods
{
	public class LastTouch : ILastTouch
	{
        private readonly IGetLastTouch _getLastTouch;

        public LastTouch(IGetLastTouch getLastTouch)
		{
            _getLastTouch = getLastTouch;
		}

        public async Task<DateTime> GetLastTouchAysnc()
        {
            DateTime lastTouch = await _getLastTouch.GetLastTouchAsync()
                .ConfigureAwait(false);

            return lastTouch;
        }
    }
}
