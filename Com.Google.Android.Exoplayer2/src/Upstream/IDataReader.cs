/*
 * Binds the Java DataReader, whose single read method IHttpDataSource also inherits.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/DataReader", "", "Com.Google.Android.Exoplayer2.Upstream.IDataReaderInvoker")]
	public interface IDataReader : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// "([BII)I" means a byte array and two ints in, with an int result. The array crosses JNI
		/// as a managed byte[].
		/// </summary>
		[global::Android.Runtime.Register ("read", "([BII)I", "GetRead_arrayBIIHandler:Com.Google.Android.Exoplayer2.Upstream.IDataReaderInvoker, fenreVio.ExoPlayer")]
		int Read (byte[] p0, int p1, int p2);
	}
}
