using System;

namespace Shire.Core.Services
{
	/// <summary>
	/// Each member is a separate bit, so flags can be combined and tested with bitwise operators.
	/// </summary>
	[Flags]
	public enum FeatureFlags
	{
		None = 0,

		TestFlag = 1 << 0,

		MocksToggleDmk = 1 << 1,

		SoftwareNumberCheck = 1 << 2,

		ExoPlayerOverlay = 1 << 3,

		LeaderboardDataUpload = 1 << 4,

        LibraryWebViewUrl = 1 << 5,

        FeedWebViewUrl  = 1 << 6,

        OnboardingWebViewUrl = 1 << 7,

        LogSummaryWebviewUrl  = 1 << 8,

        DashboardWebviewUrl = 1 << 9,

		RestrictUnsafeTreadmillWorkouts = 1 << 10,

		UseDebugEndpoint = 1 << 11,

		/// <summary>
		/// Bit 12 is not used; a new flag needs a free bit that no other member holds.
		/// </summary>
		MinAndroidWebViewEngineVersion = 1 << 13,

		SoftPaywallEnabled = 1 << 14,

		ActivePulseDevices = 1 << 15,

		SmartAdjustDevices = 1 << 16,

		ActivePulseModel = 1 << 17,

		EvaluateWorkoutZoneInterval = 1 << 18,

		EvaluateWorkoutZoneQueueSize = 1 << 19,

		PulseLogLevel = 1 << 20,

		NativeLeaderboardCohortEnabled = 1 << 21,

		LoadTimeAnalytics = 1 << 22,
	}
}
