// Stand-in for the Mono.Android types and members that the AndroidX, Material and Java-library stand-ins
// (stubs/AndroidX, stubs/Material ...) call and the rest of stubs/Android does not hold yet. What the rest of
// stubs/Android comes to hold leaves this file.
using System;
using Android.Content;
using Android.Runtime;

namespace Java.Lang
{
	[Register ("java/lang/UnsupportedOperationException", DoNotGenerateAcw = true)]
	public partial class UnsupportedOperationException : RuntimeException
	{
		public UnsupportedOperationException (string message) : base (message) { }
	}
}

namespace Android.Views
{
	public partial class View
	{
		/// <summary>Whether the view can scroll left (negative) or right; nothing is laid out here, so no.</summary>
		public virtual bool CanScrollHorizontally (int direction) => false;
	}
}

namespace Android.Graphics
{
	[Register ("android/graphics/DashPathEffect", DoNotGenerateAcw = true)]
	public partial class DashPathEffect : PathEffect
	{
		public DashPathEffect (float [] intervals, float phase)
		{
			Intervals = intervals;
			Phase = phase;
		}

		public float [] Intervals { get; }
		public float Phase { get; }
	}
}

namespace Android.Views
{
	public abstract partial class ViewGroup
	{
		public virtual void SetClipToPadding (bool clipToPadding) => ClipToPadding = clipToPadding;
	}
}
