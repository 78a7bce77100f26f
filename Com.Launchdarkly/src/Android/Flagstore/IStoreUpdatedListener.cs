/*
 * Binds a Java callback interface with one method that receives a list of store updates, reached
 * from Java through the named invoker type.
 */
namespace Com.Launchdarkly.Android.Flagstore
{
	[System.ObsoleteAttribute("This class is obsoleted in this android platform")]
	[global::Android.Runtime.RegisterAttribute("com/launchdarkly/android/flagstore/StoreUpdatedListener", "", "Com.Launchdarkly.Android.Flagstore.IStoreUpdatedListenerInvoker")]
	public interface IStoreUpdatedListener : global::Android.Runtime.IJavaObject, System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// The JNI signature takes an untyped java.util.List, exposed here as a list of Android
		/// Pair objects.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("onStoreUpdate", "(Ljava/util/List;)V", "GetOnStoreUpdate_Ljava_util_List_Handler:Com.Launchdarkly.Android.Flagstore.IStoreUpdatedListenerInvoker, PelsaRa")]
		void OnStoreUpdate(System.Collections.Generic.IList<global::Android.Util.Pair> updates);
	}
}
