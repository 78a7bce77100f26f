/*
 * Passes one AudioFile to event handlers; it is set in the constructor and read back, unchanged,
 * through P0.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class LikeStatusChangeEventArgs : global::System.EventArgs {

		private FM.Feed.Android.Playersdk.Models.AudioFile p0;
		public LikeStatusChangeEventArgs (FM.Feed.Android.Playersdk.Models.AudioFile p0)
		{
			this.p0 = p0;
		}

		public FM.Feed.Android.Playersdk.Models.AudioFile P0 {
			get { return p0; }
		}
	}
}
