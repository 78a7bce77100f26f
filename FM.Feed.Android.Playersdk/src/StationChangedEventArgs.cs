/*
 * Passes one Station to event handlers; it is set in the constructor and read back, unchanged,
 * through P0.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class StationChangedEventArgs : global::System.EventArgs {

		private FM.Feed.Android.Playersdk.Models.Station p0;
		public StationChangedEventArgs (FM.Feed.Android.Playersdk.Models.Station p0)
		{
			this.p0 = p0;
		}

		public FM.Feed.Android.Playersdk.Models.Station P0 {
			get { return p0; }
		}
	}
}
