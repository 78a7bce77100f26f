/*
 * Event data carrying one bool, fixed in the constructor and readable only through P0.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;

namespace FM.Feed.Android.Playersdk
{
	public class SkipEventArgs : System.EventArgs
	{
		private bool p0;

		public SkipEventArgs(bool p0)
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
