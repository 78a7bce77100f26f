/*
 * Event data that bundles a Play with two float values, all fixed at construction and exposed
 * read-only as P0, P1 and P2 in argument order.
 */
using System;
using Android.Runtime;
using FM.Feed.Android.Playersdk.Models;

namespace FM.Feed.Android.Playersdk
{
	public class ProgressUpdateEventArgs : System.EventArgs
	{
		private Play p0;
		private float p1;
		private float p2;
		public ProgressUpdateEventArgs(Play p0, float p1, float p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}
		public Play P0
		{
			get
			{
				return (p0);
			}
		}
		public float P1
		{
			get
			{
				return (p1);
			}
		}
		public float P2
		{
			get
			{
				return (p2);
			}
		}
	}
}
