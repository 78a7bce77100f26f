/*
 * Event data that carries one FeedException, stored as passed, null included, and returned
 * unchanged from P0.
 */
using System;
using System.Runtime.CompilerServices;
using FM.Feed.Android.Playersdk.Models;

namespace FM.Feed.Android.Playersdk
{
	public class UnhandledErrorEventArgs : System.EventArgs
	{
		private FeedException p0;

		public UnhandledErrorEventArgs(FeedException p0)
		{
			this.p0 = p0;
		}

		public FeedException P0
		{
			get
			{
				return (p0);
			}
		}
	}
}
