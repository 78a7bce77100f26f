/*
 * Wraps a single string for an event; it is set once in the constructor and read through P0.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	public class ClientIdEventArgs : global::System.EventArgs {

		private string p0;
		public ClientIdEventArgs (string p0)
		{
			this.p0 = p0;
		}

		public string P0 {
			get { return p0; }
		}
	}
}
