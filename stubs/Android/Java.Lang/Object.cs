// Stand-in for Java.Lang.Object (Mono.Android): the base of every Java peer. No JVM here: a peer's
// handle stays zero, so constructing and disposing one does nothing, and GetObject of handle zero is null
// (only peers of the classes a library stand-in implements, and the listeners it calls back, get handles:
// Java.Interop.JniManagedClasses).
using System;
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
	[Register ("java/lang/Object", DoNotGenerateAcw = true)]
	public partial class Object : IJavaObject, IJavaPeerable, IDisposable
	{
		static readonly JniPeerMembers _members = new XAPeerMembers ("java/lang/Object", typeof (Object));

		IntPtr handle;

		public Object ()
		{
			if (JniManagedClasses.IsCallback (GetType ())) {
				handle = JniManagedClasses.NewHandle ();
				JniManagedClasses.Bind (this);
			}
		}

		public Object (IntPtr handle, JniHandleOwnership transfer)
		{
			SetHandle (handle, transfer);
		}

		public IntPtr Handle => handle;

		public JniObjectReference PeerReference => new JniObjectReference (handle);

		public virtual JniPeerMembers JniPeerMembers => _members;

		protected virtual IntPtr ThresholdClass => IntPtr.Zero;

		protected virtual Type ThresholdType => typeof (Object);

		protected void SetHandle (IntPtr value, JniHandleOwnership transfer)
		{
			handle = value;
		}

		/// <summary>The managed peer of a Java reference; Java null (handle zero) gives null.</summary>
		public static T GetObject<T> (IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			// no JVM: only the peers of classes a library stand-in implements have handles
			return JniManagedClasses.Peer (handle) as T;
		}

		public static T GetObject<T> (IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
		{
			return GetObject<T> (handle, transfer);
		}

		public static Object GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return GetObject<Object> (handle, transfer);
		}

		// the conversions Mono.Android gives between Java boxes and .NET values
		public static implicit operator Object (int value) => new Integer (value);
		public static implicit operator Object (float value) => new Float (value);
		public static implicit operator Object (bool value) => new Boolean (value);
		public static implicit operator Object (string value) => value == null ? null : new String (value);
		public static explicit operator int (Object value) => value is Integer i ? i.IntValue () : value is Float f ? (int) f.FloatValue () : throw new InvalidCastException ();
		public static explicit operator float (Object value) => value is Float f ? f.FloatValue () : value is Integer i ? i.IntValue () : throw new InvalidCastException ();
		public static explicit operator bool (Object value) => value is Boolean b ? b.BooleanValue () : throw new InvalidCastException ();
		public static explicit operator string (Object value) => value?.ToString ();

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
			handle = IntPtr.Zero;
		}
	}
}
