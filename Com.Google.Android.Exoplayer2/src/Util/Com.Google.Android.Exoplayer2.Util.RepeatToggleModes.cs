namespace Com.Google.Android.Exoplayer2.Util {
	// IntDef values for repeat toggle buttons (RepeatModeUtil.RepeatToggleModes).
	[global::System.Flags]
	public enum RepeatToggleModes {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='RepeatModeUtil.RepeatToggleModes']/field[@name='REPEAT_TOGGLE_MODE_NONE']"
		[global::Android.Runtime.IntDefinitionAttribute (null, JniField = "com/google/android/exoplayer2/util/RepeatModeUtil.REPEAT_TOGGLE_MODE_NONE")]
		None = 0,
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='RepeatModeUtil.RepeatToggleModes']/field[@name='REPEAT_TOGGLE_MODE_ONE']"
		[global::Android.Runtime.IntDefinitionAttribute (null, JniField = "com/google/android/exoplayer2/util/RepeatModeUtil.REPEAT_TOGGLE_MODE_ONE")]
		One = 1,
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='RepeatModeUtil.RepeatToggleModes']/field[@name='REPEAT_TOGGLE_MODE_ALL']"
		[global::Android.Runtime.IntDefinitionAttribute (null, JniField = "com/google/android/exoplayer2/util/RepeatModeUtil.REPEAT_TOGGLE_MODE_ALL")]
		All = 2,
	}
}
