/*
 * Declares the .NET view of a Java flag-store manager: a current per-user flag store, a call that
 * switches users, and listener registration either per flag key or for all flags. Each member's
 * RegisterAttribute ties it to a Java method name and JNI signature, and calls on a Java-side
 * object go through the invoker type named on the interface. The obsolete marking makes every use
 * of the interface raise a build warning.
 */
namespace Com.Launchdarkly.Android.Flagstore
{
	[System.ObsoleteAttribute("This class is obsoleted in this android platform")]
	[global::Android.Runtime.RegisterAttribute("com/launchdarkly/android/flagstore/FlagStoreManager", "", "Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker")]
	public interface IFlagStoreManager : global::Android.Runtime.IJavaObject, System.IDisposable, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// Only a getter is registered, against getCurrentUserStore with no arguments and a
		/// FlagStore result, so callers can read the store but never replace it.
		/// </summary>
		IFlagStore CurrentUserStore
		{
			[global::Android.Runtime.RegisterAttribute("getCurrentUserStore", "()Lcom/launchdarkly/android/flagstore/FlagStore;", "GetGetCurrentUserStoreHandler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
			get;
		}

		/// <summary>
		/// The Java method returns a raw java.util.Collection, which this binding exposes as a
		/// typed collection of change listeners for the given key.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("getListenersByKey", "(Ljava/lang/String;)Ljava/util/Collection;", "GetGetListenersByKey_Ljava_lang_String_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		System.Collections.Generic.ICollection<IFeatureFlagChangeListener> GetListenersByKey(string key);

		[global::Android.Runtime.RegisterAttribute("registerAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V", "GetRegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		void RegisterAllFlagsListener(ILDAllFlagsListener listener);

		/// <summary>
		/// Takes the same key and listener pair, under the same signature, as UnRegisterListener
		/// below.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("registerListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V", "GetRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		void RegisterListener(string key, IFeatureFlagChangeListener listener);

		/// <summary>
		/// Takes only a user key string and returns void, so the signature gives the caller no
		/// result that confirms the switch.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("switchToUser", "(Ljava/lang/String;)V", "GetSwitchToUser_Ljava_lang_String_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		void SwitchToUser(string userKey);

		[global::Android.Runtime.RegisterAttribute("unRegisterListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V", "GetUnRegisterListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		void UnRegisterListener(string key, IFeatureFlagChangeListener listener);

		/// <summary>
		/// The Java name spells unregister with a lowercase r, unlike unRegisterListener;
		/// registered names must match the Java methods exactly.
		/// </summary>
		[global::Android.Runtime.RegisterAttribute("unregisterAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V", "GetUnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler:Com.Launchdarkly.Android.Flagstore.IFlagStoreManagerInvoker, PelsaRa")]
		void UnregisterAllFlagsListener(ILDAllFlagsListener listener);
	}
}
