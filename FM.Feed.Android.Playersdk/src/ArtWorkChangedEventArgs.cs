/*
 * Carries one Bitmap to .NET event handlers; it is set in the constructor and read back through
 * P0.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class ArtWorkChangedEventArgs : global::System.EventArgs {

		private global::Android.Graphics.Bitmap p0;
		public ArtWorkChangedEventArgs (global::Android.Graphics.Bitmap p0)
		{
			this.p0 = p0;
		}

		public global::Android.Graphics.Bitmap P0 {
			get { return p0; }
		}
	}
}
