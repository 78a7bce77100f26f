/*
 * Names the feature switches the app can query. The first block uses explicit single-bit values
 * that can be OR-ed together. The long tail after it takes consecutive implicit values following
 * the last bit. Both groups share one enum type, so any API taking a FeatureFlags accepts members
 * from either group.
 */
using System;

namespace Shire.Core.Services
{
	/// <summary>
	/// [Flags] changes only how combined values are formatted, for example by ToString; it does not
	/// force members to be single bits, as the implicit members below show.
	/// </summary>
	[Flags]
	public enum FeatureFlags
	{
		/// <summary>
		/// None is 0, so HasFlag(None) is true for every value; test for None with equality
		/// instead.
		/// </summary>
		None = 0,

		/// <summary>
		/// Each explicit member occupies one bit: TestFlag is 1, MocksToggleDmk 2 and
		/// SoftwareNumberCheck 4, up to LoadTimeAnalytics at 1 &lt;&lt; 22 = 4194304. These can be
		/// combined with | and tested with HasFlag.
		/// </summary>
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
		// Other versions' flags, numbered on from here (no longer single bits: the manager keeps the enabled flags in a set)
		ANRLoggingFeature,
		/// <summary>
		/// Each implicit member is one more than the one before it. ANRLoggingFeature is 4194305
		/// and this member is 4194306, which is bit 22 plus bit 1. So HasFlag on either would also
		/// report LoadTimeAnalytics and a low flag; compare these members by equality.
		/// </summary>
		AVPlayerAllowBufferingWhilePaused,
		AerobicsIndoorCycling,
		AtlasWebViewUrl,
		BondedHrMonitorEnabled,
		ChallengesButtonEnabled,
		ClosedCaptioningEnabled,
		ClosedCaptioningLanguages,
		ClosedCaptioningMirrorEnabled,
		CommonOnboardingWebViewUrl,
		ConnectedAppsAmazonHalo,
		ConnectedAppsAppleHealth,
		ConnectedAppsFeature,
		ConnectedAppsGarminConnect,
		ConnectedAppsGoogleFit,
		ConnectedAppsOura,
		ConnectedAppsStrava,
		DailyMockingKit,
		DebugVideo,
		EmbeddedBluetoothHeadphoneFeature,
		ExcessiveFitProCommTimeoutThreshold,
		ExoPlayerAbAllowVideoNonSeamlessAdaptivenessLive,
		ExoPlayerAbAllowVideoNonSeamlessAdaptivenessVod,
		ExoPlayerAbBandwidthFraction,
		ExoPlayerAbBufferForPlaybackAfterRebufferMsLive,
		ExoPlayerAbBufferForPlaybackAfterRebufferMsVod,
		ExoPlayerAbBufferedFractionToLiveEdgeForQualityIncrease,
		ExoPlayerAbDataSourceType,
		ExoPlayerAbInitialBitrateEstimate,
		ExoPlayerAbLoadControlType,
		ExoPlayerAbMaxBufferMs,
		ExoPlayerAbMaxDurationForQualityDecreaseMs,
		ExoPlayerAbMinBufferVideoMs,
		ExoPlayerAbMinDurationForQualityIncreaseMs,
		ExoPlayerAbMinDurationToRetainAfterDiscardMs,
		ExoPlayerAbMinPlaybackBufferMs,
		ExoPlayerAbViewportOrientationMayChange,
		FeatureAnnouncementsEnabled,
		FirmwareUpgradeSkus,
		LIBRARY_WEBVIEW,
		LeaderboardDelayMillis,
		LeaderboardRankEveryX,
		LiveLeaderboardDelayMillis,
		LiveLeaderboardWebViewUrl,
		LiveStreamSecondsBehindEdge,
		LiveWorkoutPhone,
		LiveWorkoutTablet,
		LockPinEnabled,
		LogScreenWebviewV2Url,
		LogToFileEnabled,
		MobileDashboardUrl,
		OnBoardingBaseUrl,
		PreferredForwardBufferSecondsLive,
		PreferredForwardBufferSecondsVod,
		SSOFeed,
		SendFitProBytesLog,
		ShopFENREVIOWebviewUrl,
		ShowCommonOnboardingWebFlow,
		ShowShopSectionInNavigationDrawer,
		StartPeriodicDataMonitoringThresholds,
		StorageSpaceCleanupEnabled,
		SupportedLanguages,
		TrophyCaseEnabled,
		UseAthenaeumWebView,
		UseAthenaeumWebViewFilter,
		UseLocalizedStrings,
		VelleNiaMarketingWebViewUrl,
		VideoBufferAnalytics,
		VideoBufferLogging,
		VideoBufferThresholdSec,
		VideoMbpsToQualityMapping,
		VideoPlaybackQualityDefault,
		VideoSpeedTestBufferBytes,
		VideoSpeedTestSeconds,
		VideoSpeedTestUrl,
		VideoStutteringReportingThresholdCount,
		WallEDashboardUrl,
		WallELibraryUrl,
		WhatsNewWebViewUrl,
		WolfAthenaeumWebViewUrl,
		WolfColorSchemeFeature,
		WolfDashboardWebviewUrl,
		WolfFeedFMDisableOnMute,
		WolfFeedFMFeature,
		WolfFeedFMFeaturePhone,
		WolfFeedFMFeatureStrengthMirror,
		WolfFeedFMFeatureTablet,
		WolfFeedFMIntroOutro,
		WolfFeedFMManualWorkouts,
		WolfFeedFMMapWorkouts,
		WolfFeedFMStationChanger,
		WolfFeedFMTrainerFavoriteStationFeatureFlag,
		WolfFeedFMTrainerSelectStationsFeature,
		WolfFeedFmBleDefaultStateEnabled,
		WolfFeedFmCeolService,
		WolfHelpWebViewUrl,
		WolfPrivacyPolicyWebViewUrl,
		WolfTermsOfMembershipWebViewUrl,
		WolfTermsOfUseWebViewUrl,
		WolfUseOfflinePostworkoutWebview,
		WolfUsePostworkoutWebview,
		WolfUsePrePostWebviewPhone,
		WolfUsePreworkoutWebview,
		WolfWorkoutWebViewDefaultUrl,
		WolfWorkoutWebViewDefaultUrlDev,
		WolfWorkoutWebViewDefaultUrlTest,
		WolfWorkoutsWebviewSocialSharingEnabled,
		WolfWorkoutsWebviewUrl,
		LiveScheduleWebViewUrl,
		/// <summary>
		/// The last member, 4194414. Appending after it changes no existing value, but inserting
		/// anywhere among the implicit members shifts the value of every later one.
		/// </summary>
		WallELiveUrl
	}
}
