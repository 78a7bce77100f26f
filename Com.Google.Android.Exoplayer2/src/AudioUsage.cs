/*
 * Gives the ExoPlayer audio usage constants C# names, and IntDefinitionAttribute ties each member
 * to the Java static field in class C that it stands for. .NET code can then pass and compare
 * these values by name. Only the integer crosses to Java, so each number here has to equal the
 * Java constant it names.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	/// <summary>
	/// Members are listed alphabetically, not by value, so declaration order says nothing about
	/// numeric order. The named values cover 0 through 14 plus 16, so casting 15 gives an unnamed
	/// value whose ToString is just "15".
	/// </summary>
	public enum AudioUsage {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_ALARM")]
		Alarm = 4,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_ASSISTANCE_ACCESSIBILITY")]
		AssistanceAccessibility = 11,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_ASSISTANCE_NAVIGATION_GUIDANCE")]
		AssistanceNavigationGuidance = 12,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_ASSISTANCE_SONIFICATION")]
		AssistanceSonification = 13,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_ASSISTANT")]
		Assistant = 16,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_GAME")]
		Game = 14,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_MEDIA")]
		Media = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION")]
		Notification = 5,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION_COMMUNICATION_DELAYED")]
		NotificationCommunicationDelayed = 9,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION_COMMUNICATION_INSTANT")]
		NotificationCommunicationInstant = 8,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION_COMMUNICATION_REQUEST")]
		NotificationCommunicationRequest = 7,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION_EVENT")]
		NotificationEvent = 10,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_NOTIFICATION_RINGTONE")]
		NotificationRingtone = 6,
		/// <summary>
		/// Unknown is 0, so default(AudioUsage) and any zeroed field read as Unknown.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_UNKNOWN")]
		Unknown = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_VOICE_COMMUNICATION")]
		VoiceCommunication = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.USAGE_VOICE_COMMUNICATION_SIGNALLING")]
		VoiceCommunicationSignalling = 3,
	}
}
