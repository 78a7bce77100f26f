/*
 * Binds the Java TextOutput callback, whose single method receives a list of cues. The using
 * directive supplies IList.
 */
using System.Collections.Generic;

namespace Com.Google.Android.Exoplayer2.Text {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/text/TextOutput", "", "Com.Google.Android.Exoplayer2.Text.ITextOutputInvoker")]
	public interface ITextOutput : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// The Java side passes a java.util.List, which appears here as IList&lt;Cue&gt;.
		/// </summary>
		[global::Android.Runtime.Register ("onCues", "(Ljava/util/List;)V", "GetOnCues_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.Text.ITextOutputInvoker, fenreVio.ExoPlayer")]
		void OnCues (IList<global::Com.Google.Android.Exoplayer2.Text.Cue> p0);
	}
}
