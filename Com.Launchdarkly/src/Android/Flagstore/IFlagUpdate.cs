/*
 * Exposes a Java flag update as two calls: one returning a String, and one that maps a Flag to a
 * Flag. Both are bound to Java methods through RegisterAttribute.
 */
namespace Com.Launchdarkly.Android.Flagstore
{
	[System.ObsoleteAttribute("This class is obsoleted in this android platform")]
	[global::Android.Runtime.RegisterAttribute("com/launchdarkly/android/flagstore/FlagUpdate", "", "Com.Launchdarkly.Android.Flagstore.IFlagUpdateInvoker")]
	public interface IFlagUpdate : global::Android.Runtime.IJavaObject, System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		[global::Android.Runtime.RegisterAttribute("flagToUpdate", "()Ljava/lang/String;", "GetFlagToUpdateHandler:Com.Launchdarkly.Android.Flagstore.IFlagUpdateInvoker, PelsaRa")]
		string FlagToUpdate();

		/// <summary>
		/// The JNI signature uses Flag for both the parameter and the result.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("updateFlag", "(Lcom/launchdarkly/android/flagstore/Flag;)Lcom/launchdarkly/android/flagstore/Flag;", "GetUpdateFlag_Lcom_launchdarkly_android_flagstore_Flag_Handler:Com.Launchdarkly.Android.Flagstore.IFlagUpdateInvoker, PelsaRa")]
		Flag UpdateFlag(Flag flag);
	}
}
