// Stand-in for the Android platform types the bindings name (Mono.Android): Android.OS, Android.Net,
// Android.Graphics, Android.Media, Android.Util, Android.Bluetooth.LE.
using System;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/Looper", DoNotGenerateAcw = true)]
	public sealed partial class Looper : Java.Lang.Object
	{
		internal Looper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/os/Handler", DoNotGenerateAcw = true)]
	public partial class Handler : Java.Lang.Object
	{
		public Handler () { }
		public Handler (Looper looper) { Looper = looper; }
		protected Handler (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Looper Looper { get; }
	}

	[Register ("android/os/Message", DoNotGenerateAcw = true)]
	public sealed partial class Message : Java.Lang.Object
	{
		public Message () { }
		internal Message (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int What { get; set; }
		public Java.Lang.Object Obj { get; set; }
	}
}

namespace Android.Net
{
	[Register ("android/net/Uri", DoNotGenerateAcw = true)]
	public abstract partial class Uri : Java.Lang.Object
	{
		protected Uri (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/net/ConnectivityManager", DoNotGenerateAcw = true)]
	public partial class ConnectivityManager : Java.Lang.Object
	{
		protected ConnectivityManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		[Register ("android/net/ConnectivityManager$NetworkCallback", DoNotGenerateAcw = true)]
		public partial class NetworkCallback : Java.Lang.Object
		{
			public NetworkCallback () { }
			protected NetworkCallback (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		}
	}
}

namespace Android.Graphics
{
	[Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
	public sealed partial class Bitmap : Java.Lang.Object
	{
		internal Bitmap (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Media
{
	[Register ("android/media/MediaFormat", DoNotGenerateAcw = true)]
	public sealed partial class MediaFormat : Java.Lang.Object
	{
		public MediaFormat () { }
	}
}

namespace Android.Util
{
	[Register ("android/util/Pair", DoNotGenerateAcw = true)]
	public partial class Pair : Java.Lang.Object
	{
		public Pair (Java.Lang.Object first, Java.Lang.Object second)
		{
			First = first;
			Second = second;
		}

		protected Pair (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Java.Lang.Object First { get; }
		public Java.Lang.Object Second { get; }
	}
}

namespace Android.Bluetooth.LE
{
	[Register ("android/bluetooth/le/ScanCallback", DoNotGenerateAcw = true)]
	public abstract partial class ScanCallback : Java.Lang.Object
	{
		protected ScanCallback () { }
		protected ScanCallback (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
