/*
 * Immutable event data that holds one Play value, set in the constructor and read back through P0.
 */
using System;
using Android.Runtime;
using Java.Interop;
using FM.Feed.Android.Playersdk.Models;

namespace FM.Feed.Android.Playersdk
{
	public class PlayStartedEventArgs : System.EventArgs
	{
		private Play p0;

		public PlayStartedEventArgs(Play p0)
		{
			this.p0 = p0;
		}

		public Play P0
		{
			get
			{
				return (p0);
			}
		}
	}
}
