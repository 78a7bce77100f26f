/*
 * Handles a broadcast by asking the registered API service to prepare for a bounce; if no service
 * resolves, the broadcast is only logged.
 */
using fenreVio.Logger;
using Android.Content;
using fenreVio.Api;
using MvvmCross.Platform;

namespace Wolf.Android.Util
{
	[BroadcastReceiver (Enabled = true, Name = "com.fenrevio.standalone.StandaloneBounceReceiver")]
	public class StandaloneBounceReceiver : BroadcastReceiver
	{
		public override void OnReceive (Context context, Intent intent)
		{
			Log.Trace (nameof (StandaloneBounceReceiver), "Received bounce broadcast, preparing for bounce");

			Mvx.TryResolve (out IFenrevioApiService apiService);
			apiService?.PrepareForBounce ();
		}
	}
}
