/*
 * Binds the Java Subtitle type: a count of event times, each readable by index, plus lookups of
 * cues and of the next event index by a long time value. The using directive supplies IList for
 * the cue list.
 */
using System.Collections.Generic;

namespace Com.Google.Android.Exoplayer2.Text {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/text/Subtitle", "", "Com.Google.Android.Exoplayer2.Text.ISubtitleInvoker")]
	public interface ISubtitle : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		int EventTimeCount {
			[global::Android.Runtime.Register ("getEventTimeCount", "()I", "GetGetEventTimeCountHandler:Com.Google.Android.Exoplayer2.Text.ISubtitleInvoker, fenreVio.ExoPlayer")] get;
		}

		/// <summary>
		/// The Java method returns java.util.List, which the binding exposes as IList&lt;Cue&gt;.
		/// The signature (J)Ljava/util/List; therefore means a long in and a list out.
		/// </summary>
		[global::Android.Runtime.Register ("getCues", "(J)Ljava/util/List;", "GetGetCues_JHandler:Com.Google.Android.Exoplayer2.Text.ISubtitleInvoker, fenreVio.ExoPlayer")]
		IList<global::Com.Google.Android.Exoplayer2.Text.Cue> GetCues (long p0);

		/// <summary>
		/// "(I)J" means an int index in and a long out.
		/// </summary>
		[global::Android.Runtime.Register ("getEventTime", "(I)J", "GetGetEventTime_IHandler:Com.Google.Android.Exoplayer2.Text.ISubtitleInvoker, fenreVio.ExoPlayer")]
		long GetEventTime (int p0);

		/// <summary>
		/// "(J)I" maps a long to an int, the reverse of GetEventTime's parameter and result types.
		/// </summary>
		[global::Android.Runtime.Register ("getNextEventTimeIndex", "(J)I", "GetGetNextEventTimeIndex_JHandler:Com.Google.Android.Exoplayer2.Text.ISubtitleInvoker, fenreVio.ExoPlayer")]
		int GetNextEventTimeIndex (long p0);
	}
}
