// Stand-in for Java.IO (Mono.Android): ICloseable and the IO exceptions.
using System;
using Android.Runtime;

namespace Java.IO
{
	[Register ("java/io/Closeable", "", "Java.IO.ICloseableInvoker")]
	public partial interface ICloseable : IJavaObject
	{
		void Close ();
	}

	[Register ("java/io/IOException", DoNotGenerateAcw = true)]
	public partial class IOException : Java.Lang.Exception
	{
		public IOException () { }
		public IOException (string message) : base (message) { }
		public IOException (string message, Java.Lang.Throwable cause) : base (message, cause) { }
		public IOException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("java/io/EOFException", DoNotGenerateAcw = true)]
	public partial class EOFException : IOException
	{
		public EOFException () { }
		public EOFException (string message) : base (message) { }
		public EOFException (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
