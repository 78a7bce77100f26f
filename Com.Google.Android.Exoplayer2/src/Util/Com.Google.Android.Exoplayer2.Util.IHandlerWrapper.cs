namespace Com.Google.Android.Exoplayer2.Util {
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/util/HandlerWrapper", "", "Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker")]
	public interface IHandlerWrapper : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='getLooper' and count(parameter)=0]"
		global::Android.OS.Looper? Looper {
			[global::Android.Runtime.Register ("getLooper", "()Landroid/os/Looper;", "GetGetLooperHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='hasMessages' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("hasMessages", "(I)Z", "GetHasMessages_IHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool HasMessages (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='obtainMessage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("obtainMessage", "(I)Landroid/os/Message;", "GetObtainMessage_IHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		global::Android.OS.Message? ObtainMessage (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='obtainMessage' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[global::Android.Runtime.Register ("obtainMessage", "(III)Landroid/os/Message;", "GetObtainMessage_IIIHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		global::Android.OS.Message? ObtainMessage (int p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='obtainMessage' and count(parameter)=4 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='int'] and parameter[4][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("obtainMessage", "(IIILjava/lang/Object;)Landroid/os/Message;", "GetObtainMessage_IIILjava_lang_Object_Handler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		global::Android.OS.Message? ObtainMessage (int p0, int p1, int p2, global::Java.Lang.Object? p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='obtainMessage' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("obtainMessage", "(ILjava/lang/Object;)Landroid/os/Message;", "GetObtainMessage_ILjava_lang_Object_Handler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		global::Android.OS.Message? ObtainMessage (int p0, global::Java.Lang.Object? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='post' and count(parameter)=1 and parameter[1][@type='java.lang.Runnable']]"
		[global::Android.Runtime.Register ("post", "(Ljava/lang/Runnable;)Z", "GetPost_Ljava_lang_Runnable_Handler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool Post (global::Java.Lang.IRunnable? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='postDelayed' and count(parameter)=2 and parameter[1][@type='java.lang.Runnable'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("postDelayed", "(Ljava/lang/Runnable;J)Z", "GetPostDelayed_Ljava_lang_Runnable_JHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool PostDelayed (global::Java.Lang.IRunnable? p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='removeCallbacksAndMessages' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("removeCallbacksAndMessages", "(Ljava/lang/Object;)V", "GetRemoveCallbacksAndMessages_Ljava_lang_Object_Handler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		void RemoveCallbacksAndMessages (global::Java.Lang.Object? p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='removeMessages' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("removeMessages", "(I)V", "GetRemoveMessages_IHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		void RemoveMessages (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='sendEmptyMessage' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("sendEmptyMessage", "(I)Z", "GetSendEmptyMessage_IHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool SendEmptyMessage (int p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='sendEmptyMessageAtTime' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='long']]"
		[global::Android.Runtime.Register ("sendEmptyMessageAtTime", "(IJ)Z", "GetSendEmptyMessageAtTime_IJHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool SendEmptyMessageAtTime (int p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='HandlerWrapper']/method[@name='sendEmptyMessageDelayed' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[global::Android.Runtime.Register ("sendEmptyMessageDelayed", "(II)Z", "GetSendEmptyMessageDelayed_IIHandler:Com.Google.Android.Exoplayer2.Util.IHandlerWrapperInvoker, fenreVio.ExoPlayer")]
		bool SendEmptyMessageDelayed (int p0, int p1);

	}
}
