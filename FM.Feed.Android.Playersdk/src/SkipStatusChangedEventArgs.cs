/*
 * Read-only event data wrapping one bool given at construction, exposed as P0.
 */
using System;
namespace FM.Feed.Android.Playersdk
{
	public class SkipStatusChangedEventArgs : System.EventArgs
	{
		private bool p0;

		public SkipStatusChangedEventArgs(bool p0)
		{
			this.p0 = p0;
		}

		public bool P0
		{
			get
			{
				return (p0);
			}
		}
	}
}
