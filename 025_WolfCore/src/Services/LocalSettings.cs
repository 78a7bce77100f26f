/*
 * Holds the app's device-local settings in one object that Newtonsoft.Json serializes.
 * LoadLocalSettings reads it from an Akavache blob cache under the "local-settings" key, which is
 * also the Key handed to the base PersistentSettings. Most persisted setters assign their backing
 * field and call the inherited Flush, usually only when the value changed; JsonIgnore members last
 * for the session only. Edits to the saved lists and to the log stack run under the inherited
 * SettingValueUpdateLock and call Flush after the lock is released. Several members forward to
 * services resolved from the MvvmCross container, and the Console setter ties the active machine
 * to those services and to WhenConsoleChanged.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google;
using fenreVio.Logger;
using fenreVio.Video;
using Akavache;
using fenreVio.Api.Brightcove;
using fenreVio.Api.Environments;
using MvvmCross.Platform;
using Newtonsoft.Json;
using System.Reactive.Subjects;
using PCLStorage;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Usb.Connection;
using Shire.Core.Util;
using Shire.Core.Util.Hardware;
using Shire.Core.WebView;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Wolf.Core.ViewModels.Onboarding;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Pelrenia.Core;
using LatLng = fenreVio.Api.Google.LatLng;

namespace Wolf.Core.Services
{
	public class LocalSettings : PersistentSettings, ILocalSettings, IVideoQualitySettings
	{
		/// <summary>
		/// Raised from the IsMetric setter with the new value, before Flush, and only when the
		/// value actually changes.
		/// </summary>
		protected Subject<bool> whenIsMetricChanged = new Subject<bool>();
		private const int _wolfDefaultSoftwareNumber = 384970;
		private string _currentVersion;
		private Culture.Language _currentLanguage = Culture.Language.SystemDefault;
		private string _lastLaunchedVersion;
		private const string settingsCacheKey = "local-settings";
		private bool _isMetric;
		private bool _dashboardShownOnce;
		/// <summary>
		/// Null until something assigns ShowSliders, so the default can follow IsBuiltIn instead of
		/// being fixed at construction.
		/// </summary>
		private bool? _showSliders;
		/// <summary>
		/// 180 seconds, which is three minutes of warm-up unless a saved value replaces it.
		/// </summary>
		private int _warmUpSeconds = 180;
		private bool _showAutomaticUpdate = true;
		private VideoQuality _videoQuality = VideoQuality.Auto;
		private HlsSupported _hlsVideoSupported;
		private bool _firstRun = true;
		private bool _wipeWorkouts = true;
		private string _customApiUrl;
		private Environments _environmentToUse;
		private int _buildNumber;
		/// <summary>
		/// Private fields are serialized only when marked JsonProperty, so this field and the lists
		/// below are saved along with the public properties.
		/// </summary>
		[JsonProperty]
		private bool isBuiltInRegistered;
		[JsonProperty]
		private readonly List<Guid> registeredEquipmentIds = new List<Guid>();
		private bool _hasRequestedReview;
		private bool _enableSafetyStartForDev;
		/// <summary>
		/// Most recently remembered first. RememberBleMachineId moves an id to index 0 rather than
		/// adding a second copy.
		/// </summary>
		[JsonProperty]
		private List<Guid> savedBleDeviceIds = new List<Guid>();
		private IBleConsoleService _bleConsoleService;
		private FenreVioProConsole _console;
		protected readonly Subject<FenreVioProConsole> whenConsoleChanged = new Subject<FenreVioProConsole>();
		private ConsoleType? _lastKnownConsoleType;

		/// <summary>
		/// Volume levels on a 0 to 1 scale, restored between sessions: music starts at 0.2 and the
		/// trainer at full volume.
		/// </summary>
		private float _lastMusicVolume = 0.2f;
		private float _lastTrainerVolume = 1f;
		[JsonProperty]
		private readonly List<string> completedOnboardingUserIds = new List<string>();
		private bool _hasManuallyChangedVideoQualityFromAuto;
		private string _lastBuiltInOSVersion;
		private int? _latestSoftwareNumber;
		private bool _isWebviewVerboseModel;
		[JsonIgnore]
		private bool _showExoPlayerOverlay;
		private bool _isOfflineVideoStorageEnabled;

		[JsonIgnore] private bool _overrideRequireStart;

		/// <summary>
		/// Holds the DateTime.ToBinary form of LastUpdateCheck, which keeps the date's Kind when
		/// serialized. The default 0 reads back as DateTime.MinValue.
		/// </summary>
		[JsonProperty]
		private long _lastUpdateCheck;

		private MapViewOption _mapViewOption;

		/// <summary>
		/// Flags enum combined with bitwise OR, so every view starts in the cycle.
		/// </summary>
		private MapView _mapCycleViews = MapView.StreetView | MapView.Map | MapView.Satellite;

		/// <summary>
		/// Serialized with the settings, so queued workout logs are kept between launches until
		/// they are popped or removed.
		/// </summary>
		[JsonProperty]
		private Stack<UploadWorkoutLogsServiceItem> stackedActivityLogs = new Stack<UploadWorkoutLogsServiceItem>();

		private bool _ignoreOutdatedWebviewEngine;

		private bool _isRoboRunMode;

		private bool _isAllAuthenticatedUsersLinked = true;

		// On unless set off: this version's calendar is the feed page (the /calendar link opens FeedViewModel, whose
		// mode and title are the Calendar tab's); the paged view model of the native CalendarView is in no part.
		private bool _shouldUseFeedWebview = true;

		/// <summary>
		/// The cache goes to the base class. LoadLocalSettings uses this constructor only when
		/// nothing is stored yet.
		/// </summary>
		public LocalSettings(IBlobCache cache) : base(cache)
		{
		}

		/// <summary>
		/// Last fallback in the SoftwareNumber chain, used when no spoofed, console or saved number
		/// exists.
		/// </summary>
		public int WolfDefaultSoftwareNumber => LocalSettings._wolfDefaultSoftwareNumber;

		public string CurrentVersion
		{
			get => _currentVersion;
			set
			{
				if (value != _currentVersion)
				{
					_currentVersion = value;
					Flush();
				}
			}
		}

		public string LastLaunchedVersion
		{
			get => _lastLaunchedVersion;
			set
			{
				if (value != LastLaunchedVersion)
				{
					_lastLaunchedVersion = value;
					Flush();
				}
			}
		}

		[JsonIgnore]
		public IObservable<bool> WhenIsMetricChanged => whenIsMetricChanged;

		public bool IsMetric
		{
			get => _isMetric;
			set
			{
				// Compares through the property and raises the change event before Flush, so
				// subscribers see the new value even if Flush fails.
				if (IsMetric != value)
				{
					_isMetric = value;
					whenIsMetricChanged.OnNext(IsMetric);
					Flush();
				}
			}
		}

		[JsonIgnore]
		public Type LatestViewModel { get; set; }

		[JsonIgnore]
		public bool InDebugMode { get; set; }

		[JsonIgnore]
		public bool IsAutomatedTestingMode { get; set; }

		public bool DashboardShownOnce
		{
			get => _dashboardShownOnce;
			set
			{
				if (DashboardShownOnce != value)
				{
					_dashboardShownOnce = value;
					Flush();
				}
			}
		}

		[JsonIgnore]
		public bool TimeZoneHasBeenSet { get; set; }

		public int WarmUpSeconds
		{
			get => _warmUpSeconds;
			set
			{
				if (value != WarmUpSeconds)
				{
					_warmUpSeconds = value;
					Flush();
				}
			}
		}

		public bool ShowAutomaticUpdate
		{
			get => _showAutomaticUpdate;
			set
			{
				if (ShowAutomaticUpdate != value)
				{
					_showAutomaticUpdate = value;
					Flush();
				}
			}
		}

		public bool ShowSliders
		{
			// Falls back to !IsBuiltIn while unset: a built-in device hides the sliders and others
			// show them. Once assigned, the stored value wins, even if IsBuiltIn changes later.
			get => _showSliders ?? !IsBuiltIn;
			set
			{
				if (_showSliders != value)
				{
					_showSliders = value;
					Flush();
				}
			}
		}

		public VideoQuality VideoQuality
		{
			get => _videoQuality;
			set
			{
				if (VideoQuality != value)
				{
					_videoQuality = value;
					Flush();
				}
			}
		}

		/// <summary>
		/// Buffer and adaptive-bitrate values for the video player. Durations are in milliseconds;
		/// for example MinBufferMs 120000 is two minutes.
		/// </summary>
		[JsonIgnore]
		public int MinBufferMs => 120000;

		[JsonIgnore]
		public int MaxBufferMs => 240000;

		[JsonIgnore]
		public int PlaybackBufferMs => 5000;

		[JsonIgnore]
		public int PlaybackBufferAfterRebufferMs => 5000;

		[JsonIgnore]
		public int MaxInitialBitrate => 2000000;

		[JsonIgnore]
		public int MinDurationForQualityIncreaseMs => 45000;

		[JsonIgnore]
		public int MaxDurationForQualityDecreaseMs => 120000;

		[JsonIgnore]
		public int MinDurationToRetainAfterDiscardMs => 5000;

		[JsonIgnore]
		public float BandwidthFraction => 0.6f;

		// The rest of IVideoQualitySettings: the values above as the on-demand set, no separate live set.
		[JsonIgnore]
		public float BufferedFractionToLiveEdgeForQualityIncrease => 0.75f;
		[JsonIgnore]
		public int MinTimeBetweenBufferReevaluationMs => 2000;
		[JsonIgnore]
		public int InitialBitrateEstimate => MaxInitialBitrate;
		[JsonIgnore]
		public bool ViewportOrientationMayChange => true;
		[JsonIgnore]
		public DataSourceType DataSourceType => DataSourceType.Default;
		[JsonIgnore]
		public LoadControlType LoadControlType => LoadControlType.Default;
		[JsonIgnore]
		public int LiveStreamSecondsBehindEdge => 10;
		[JsonIgnore]
		public SettingsInfo LiveSettings => null;
		/// <summary>
		/// Builds a new SettingsInfo on every read from the constant properties above, so changes
		/// to the returned object are not kept.
		/// </summary>
		[JsonIgnore]
		public SettingsInfo VodSettings => new SettingsInfo { BandwidthFraction = BandwidthFraction, BufferedFractionToLiveEdgeForQualityIncrease = BufferedFractionToLiveEdgeForQualityIncrease, MaxDurationForQualityDecreaseMs = MaxDurationForQualityDecreaseMs, InitialBitrateEstimate = InitialBitrateEstimate, MinDurationForQualityIncreaseMs = MinDurationForQualityIncreaseMs, MinDurationToRetainAfterDiscardMs = MinDurationToRetainAfterDiscardMs, MinBufferMs = MinBufferMs, MaxBufferMs = MaxBufferMs, PlaybackBufferMs = PlaybackBufferMs, PlaybackBufferAfterRebufferMs = PlaybackBufferAfterRebufferMs };

		public HlsSupported HlsVideoSupported
		{
			get => _hlsVideoSupported;
			set
			{
				if (_hlsVideoSupported != value)
				{
					_hlsVideoSupported = value;
					Flush();
				}
			}
		}

		public bool FirstRun
		{
			get => _firstRun;
			set
			{
				if (value != FirstRun)
				{
					_firstRun = value;
					Flush();
				}
			}
		}

		public bool WipeWorkouts
		{
			get => _wipeWorkouts;
			set
			{
				if (WipeWorkouts != value)
				{
					_wipeWorkouts = value;
					Flush();
				}
			}
		}

		public string CustomApiUrl
		{
			get => _customApiUrl;
			set
			{
				if (value != CustomApiUrl)
				{
					_customApiUrl = value;
					Flush();
				}
			}
		}

		public Environments EnvironmentToUse
		{
			get => _environmentToUse;
			set
			{
				if (value != EnvironmentToUse)
				{
					_environmentToUse = value;
					Flush();
				}
			}
		}

		public int BuildNumber
		{
			get => _buildNumber;
			set
			{
				if (value != BuildNumber)
				{
					_buildNumber = value;
					Flush();
				}
			}
		}

		[JsonIgnore]
		public bool IsBuiltIn { get; set; }

		public Culture.Language CurrentLanguage
		{
			get => _currentLanguage;
			set
			{
				if (value != _currentLanguage)
				{
					_currentLanguage = value;
					Flush();
				}
			}
		}

		[JsonIgnore]
		public bool? IsEquipmentRegistered =>
			IsBuiltIn ? isBuiltInRegistered : BleConsoleService?.CurrentDevice is null
				? (bool?) null
				: registeredEquipmentIds.Contains(BleConsoleService.CurrentDevice.Id);

		[JsonIgnore]
		public bool IsLoadingWorkout { get; set; }


		public float LastMusicVolume
		{
			get => _lastMusicVolume;
			set
			{
				if (value.Equals(_lastMusicVolume))
				{
					return;
				}
				_lastMusicVolume = value;
				Flush();
			}
		}

		public float LastTrainerVolume
		{
			get => _lastTrainerVolume;
			set
			{
				if (value.Equals(_lastTrainerVolume))
				{
					return;
				}
				_lastTrainerVolume = value;
				Flush();
			}
		}

		public bool HasRequestedReview
		{
			get => _hasRequestedReview;
			set
			{
				if (value.Equals(_hasRequestedReview))
				{
					return;
				}
				_hasRequestedReview = value;
				Flush();
			}
		}

		public bool EnableSafetyStartForDev
		{
			get => _enableSafetyStartForDev;
			set
			{
				if (value.Equals(_enableSafetyStartForDev))
				{
					return;
				}
				_enableSafetyStartForDev = value;
				Flush();
			}
		}

		[JsonIgnore]
		public bool IsInWorkout
			=> WorkoutContainer != null && Console?.LatestBasicInfo?.IsInRecoverableWorkout() == true;

		[JsonIgnore]
		public IWorkoutContainer WorkoutContainer { get => Mvx.Resolve<IWorkoutSettings>().WorkoutContainer; set => Mvx.Resolve<IWorkoutSettings>().WorkoutContainer = value; }

		[JsonIgnore]
		private IBleConsoleService BleConsoleService =>
			IsBuiltIn
				? null
				: _bleConsoleService ??
				  (Mvx.TryResolve(out _bleConsoleService) ? _bleConsoleService : null);

		[JsonIgnore]
		public FenreVioProConsole Console
		{
			get => _console;
			// Order matters: the previous console is disposed first, then the new one's part
			// number is saved as LatestSoftwareNumber, mirrored to ICurrentConsoleService, and
			// finally announced on WhenConsoleChanged. Assigning null disposes the old console and
			// announces null.
			set
			{
				_console?.Dispose();
				_console = value;

				if (value?.ConsoleInfo != null)
				{
					LatestSoftwareNumber = value.ConsoleInfo.PartNumber;
				}

				if (Mvx.TryResolve(out Shire.Core.Services.ICurrentConsoleService currentConsoleService)) currentConsoleService.Console = value;
				whenConsoleChanged.OnNext(Console);
			}
		}

		/// <summary>
		/// Runs on a thread-pool task and returns at once. tcsConnected completes only after the
		/// device reports connected and its console finishes initializing; if either never happens,
		/// the task stays incomplete.
		/// </summary>
		public void ConnectAndRememberUsbMachine(IUsbDevice device,
			Func<IUsbDevice, FenreVioProConsole> createConsoleFunc,
			TaskCompletionSource<object> tcsConnected = null
		)
		{
			Task.Run(() =>
			{
				// Subscribing before device.Connect() is called means the first true connection
				// state cannot be missed; Take(1) ignores later reconnections.
				device.WhenConnectionStateChanged
					.Where(x => x)
					.Take(1)
					.Subscribe(x =>
					{
						// Kept in memory only (JsonIgnore), set as soon as the connection is up
						// and before the console exists.
						CurrentUsbMachine = device;

						FenreVioProConsole console = createConsoleFunc(device);

						console.WhenConsoleInitialized
							.Take(1)
							.Subscribe(_ =>
							{
								// The Console setter raises WhenConsoleChanged, so subscribers
								// get this console once per USB connect.
								Console = console;

								if (console.ConsoleInfo.MachineType == ConsoleType.SpVirtual)
								{
									ShowSliders = true;
								}

								tcsConnected?.TrySetResult(null);
							});
					});

				// Called last, after both subscriptions are in place.
				device.Connect();
			});
		}

		/// <summary>
		/// Returns the saved settings, or new defaults when the key has never been written.
		/// </summary>
		public static async Task<LocalSettings> LoadLocalSettings(IBlobCache cache)
		{
			try
			{
				var item = await cache.GetObject<LocalSettings>(settingsCacheKey).FirstAsync().ToTask().ConfigureAwait(false);
				// The instance is built from JSON rather than through a constructor call with this
				// cache, so the cache is assigned here before it is returned.
				item.Cache = cache;
				return item;
			}
			catch (KeyNotFoundException)
			{
				// Only a missing key falls back to defaults; any other error from the cache or
				// from deserialization reaches the caller.
				return new LocalSettings(cache);
			}
		}

		/// <summary>
		/// Moves the id to the front and removes any earlier copy. For example, [A, B, C] with B
		/// remembered becomes [B, A, C], and a new D gives [D, B, A, C].
		/// </summary>
		public void RememberBleMachineId(Guid guid)
		{
			try
			{
				SettingValueUpdateLock.Wait();
				savedBleDeviceIds.RemoveAll(x => x.Equals(guid));
				savedBleDeviceIds.Insert(0, guid);
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
		}

		/// <summary>
		/// Removes every copy of the id; an unknown id leaves the list unchanged but still calls
		/// Flush.
		/// </summary>
		public void ForgetBleMachineId(Guid guid)
		{
			try
			{
				SettingValueUpdateLock.Wait();
				savedBleDeviceIds.RemoveAll(x => x.Equals(guid));
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
		}

		public ConsoleType LastKnownConsoleType
		{
			// Reads as Treadmill until a type has been set.
			get => _lastKnownConsoleType ?? ConsoleType.Treadmill;
			set
			{
				if (value != _lastKnownConsoleType)
				{
					_lastKnownConsoleType = value;
					Flush();
				}
				// Runs even when the value is unchanged, so the current console service is always
				// updated, while Flush happens only on a change.
				if (Mvx.TryResolve(out Shire.Core.Services.ICurrentConsoleService currentConsoleService)) currentConsoleService.LastKnownConsoleType = value;
			}
		}

		[JsonIgnore]
		public ReadOnlyCollection<Guid> SavedBleMachineIds =>
			new ReadOnlyCollection<Guid>(savedBleDeviceIds);

		/// <summary>
		/// Case-insensitive, so "ABC" and "abc" count as the same user.
		/// </summary>
		public bool HasCompletedOnboarding(string userId) =>
			completedOnboardingUserIds.Contains(userId, StringComparer.OrdinalIgnoreCase);

		public void SetCompletedOnboarding(string userId)
		{
			try
			{
				SettingValueUpdateLock.Wait();
				// No check for an existing entry: a repeated id is added again, and
				// HasCompletedOnboarding still answers true.
				completedOnboardingUserIds.Add(userId);
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
		}

		/// <summary>
		/// Runs without the lock and does not call Flush itself.
		/// </summary>
		public void ClearCompletedOnboardingUsers() => completedOnboardingUserIds.Clear();

		/// <summary>
		/// Both branches end in Flush. When there is neither a built-in device nor a current BLE
		/// device, nothing is recorded and only Flush runs. The same device id can be added more
		/// than once.
		/// </summary>
		public void RegisterCurrentEquipment()
		{
			if (IsBuiltIn)
			{
				isBuiltInRegistered = true;
			}
			else if (BleConsoleService?.CurrentDevice != null)
			{
				try
				{
					SettingValueUpdateLock.Wait();
					registeredEquipmentIds?.Add(BleConsoleService.CurrentDevice.Id);
				}
				finally
				{
					SettingValueUpdateLock.Release();
				}
			}

			Flush();
		}

		protected override string Key => settingsCacheKey;

		/// <summary>
		/// Enabled is kept once stored. Otherwise a non-built-in device is Enabled, and a built-in
		/// one depends on SupportsAdaptiveStreaming. Without IHardwareInfo the result is Unknown,
		/// which then replaces a stored Disabled.
		/// </summary>
		public HlsSupported CheckForHlsSupport()
		{
			var hlsSupported = HlsSupported.Unknown;

			if (HlsVideoSupported == HlsSupported.Enabled)
			{
				hlsSupported = HlsSupported.Enabled;
			}
			else if (Mvx.TryResolve(out IHardwareInfo hardware))
			{
				hlsSupported = !IsBuiltIn || hardware.SupportsAdaptiveStreaming ? HlsSupported.Enabled : HlsSupported.Disabled;
			}

			HlsVideoSupported = hlsSupported;

			return hlsSupported;
		}

		public void AddNewStackedActivityLog(UploadWorkoutLogsServiceItem activityLogItem, int maximumStackedLogs)
		{
			try
			{
				SettingValueUpdateLock.Wait();

				// The newest log is on top. When the cap is exceeded, Take keeps the newest
				// entries, and reversing them before rebuilding the Stack keeps their order; e.g.
				// cap 2 with top C, B, A yields top C, B. A cap of zero or less means unlimited.
				stackedActivityLogs.Push(activityLogItem);
				if (stackedActivityLogs.Count > maximumStackedLogs && maximumStackedLogs > 0)
					stackedActivityLogs = new Stack<UploadWorkoutLogsServiceItem>(stackedActivityLogs.Take(maximumStackedLogs).Reverse());
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
		}

		public UploadWorkoutLogsServiceItem PopActivityLogStack()
		{
			UploadWorkoutLogsServiceItem activityLog = null;
			try
			{
				SettingValueUpdateLock.Wait();

				// Stack.Pop throws InvalidOperationException on an empty stack; the finally still
				// releases the lock, but Flush is skipped and the exception reaches the caller.
				activityLog = stackedActivityLogs.Pop();
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
			return activityLog;
		}

		public void RemoveActivityLogByGuid(Guid guid)
		{
			try
			{
				SettingValueUpdateLock.Wait();
				// Rebuilding from the reversed filtered sequence keeps the remaining order, just as
				// in AddNewStackedActivityLog.
				stackedActivityLogs = new Stack<UploadWorkoutLogsServiceItem>(stackedActivityLogs.Where(x => !x.Guid.Equals(guid)).Reverse());
			}
			finally
			{
				SettingValueUpdateLock.Release();
			}

			Flush();
		}

		[JsonIgnore]
		public bool MockDevicesEnabled { get; set; }

		public bool HasManuallyChangedVideoQualityFromAuto
		{
			get => _hasManuallyChangedVideoQualityFromAuto;
			set
			{
				if (_hasManuallyChangedVideoQualityFromAuto != value)
				{
					_hasManuallyChangedVideoQualityFromAuto = value;
					Flush();
				}
			}
		}

		public string LastBuiltInOSVersion
		{
			get => _lastBuiltInOSVersion;
			set
			{
				// When the value is null the comparison can never be true, so assigning null
				// always stores it and calls Flush.
				if (value?.Equals(_lastBuiltInOSVersion) == true)
				{
					return;
				}

				_lastBuiltInOSVersion = value;
				Flush();
			}
		}

		/// <summary>
		/// Kept with the device's information (which keeps it over a restart, and whose SoftwareNumber the workout
		/// and web requests read), not in these settings.
		/// </summary>
		[JsonIgnore]
		public int? SpoofedSoftwareNumber
		{
			// A value set on this instance comes first. Otherwise the value kept in
			// IDeviceInformation is used, or null when that service cannot be resolved.
			get => _spoofedSoftwareNumber ?? (Mvx.TryResolve(out Shire.Core.ShireMvx.IDeviceInformation device) ? device.SpoofedSoftwareNumber : null);
			set
			{
				_spoofedSoftwareNumber = value;
				if (Mvx.TryResolve(out Shire.Core.ShireMvx.IDeviceInformation device)) device.SpoofedSoftwareNumber = value;
			}
		}

		private int? _spoofedSoftwareNumber;

		/// <summary>
		/// First non-null wins: spoofed, then the connected console's part number, then the last
		/// saved number, then the default. With no spoof and no console, a saved number of 500
		/// gives 500.
		/// </summary>
		public int SoftwareNumber => SpoofedSoftwareNumber
		                             ?? Console?.ConsoleInfo?.PartNumber
		                             ?? LatestSoftwareNumber
		                             ?? WolfDefaultSoftwareNumber;

		public int? LatestSoftwareNumber
		{
			// A spoofed number hides the saved one on read, while the setter compares against the
			// raw field, so a write is kept and flushed even while a spoof is active.
			get => SpoofedSoftwareNumber ?? _latestSoftwareNumber;
			set
			{
				if (_latestSoftwareNumber != value)
				{
					_latestSoftwareNumber = value;
					Flush();
				}
			}
		}

		public bool IsWebviewVerboseMode
		{
			get => _isWebviewVerboseModel;
			set
			{
				if (IsWebviewVerboseMode != value)
				{
					_isWebviewVerboseModel = value;
					
					// Set the webview store as well
					if (Mvx.TryResolve<IWebViewStore>(out var webviewStore))
					{
						webviewStore.VerboseMode = IsWebviewVerboseMode;
					}

					Flush();
				}
			}
		}

		[JsonIgnore] public bool ShowExoPlayerOverlay
		{
			get =>
				Mvx.TryResolve(out IHardwareInfo hardware)
				&& hardware.OS == Acr.DeviceInfo.OperatingSystemType.Android
				&& _showExoPlayerOverlay;
			set => _showExoPlayerOverlay = value;
		}

		public bool IsOfflineVideoStorageEnabled
		{
			get => _isOfflineVideoStorageEnabled;
			set
			{
				// Calls Flush on every assignment, even when the value is unchanged, as do
				// LastUpdateCheck, MapViewOption, MapCycleViews and IgnoreOutdatedWebviewEngine.
				_isOfflineVideoStorageEnabled = value;
				Flush();
			}
		}

		[JsonIgnore] public bool OverrideRequireStart
		{
			get => _overrideRequireStart;
			set => _overrideRequireStart = value;
		}

		[JsonIgnore] public IObservable<FenreVioProConsole> WhenConsoleChanged => whenConsoleChanged;

		[JsonIgnore]
		public IUsbDevice CurrentUsbMachine { get; protected set; }

		/// <summary>
		/// These screen values, CurrentLocation and LastObservedTouch have no JsonIgnore, so they
		/// are serialized along with the rest, but their setters do not call Flush.
		/// </summary>
		public int ScreenWidth { get; set; }

		public int ScreenHeight { get; set; }

		public int PixelScreenWidth { get; set; }

		public int PixelScreenHeight { get; set; }

		public float ScreenPixelDensity { get; set; }

		public LatLng CurrentLocation { get; set; }

		[JsonIgnore] public bool IsRestartDialogShowing { get; set; }

		[JsonIgnore] public bool ReloadDashboard { get; set; }

		[JsonIgnore] public bool ReloadStatData { get; set; } = true;

		[JsonIgnore] public bool ReloadFeedData { get; set; }

		/// <summary>
		/// Starts at the moment the object is constructed; a saved value replaces it on load.
		/// </summary>
		public DateTime LastObservedTouch { get; set; } = DateTime.Now;

		[JsonIgnore] public DateTime LastUpdateCheck
		{
			get => DateTime.FromBinary(_lastUpdateCheck);
			set
			{
				_lastUpdateCheck = value.ToBinary();
				Flush();
			}
		}

		public MapViewOption MapViewOption
		{
			get => _mapViewOption;
			set
			{
				_mapViewOption = value;
				Flush();
			}
		}

		public MapView MapCycleViews
		{
			get => _mapCycleViews;
			set
			{
				_mapCycleViews = value;
				Flush();
			}
		}

		public bool IgnoreOutdatedWebviewEngine
		{
			get => _ignoreOutdatedWebviewEngine;
			set
			{
				_ignoreOutdatedWebviewEngine = value;
				Flush();
			}
		}

		public bool IsRoboRunMode
		{
			get => _isRoboRunMode;
			set
			{
				if (value != _isRoboRunMode)
				{
					_isRoboRunMode = value;
					Flush();
				}
			}
		}

		/// <summary>
		/// These three members read false, false and null when their service cannot be resolved.
		/// </summary>
		[JsonIgnore] public bool IsRetailDemoModeEnabled => Mvx.TryResolve(out Wolf.Core.DemoMode.IDemoModeService demoModeService) && demoModeService.IsInDemoMode;

		[JsonIgnore] public bool IsBuiltinClub => Mvx.TryResolve(out Shire.Core.Services.ICurrentConsoleService currentConsoleService) && currentConsoleService.IsBuiltinClub;

		[JsonIgnore] public ConsoleType? CurrentConsoleType => Mvx.TryResolve(out Shire.Core.Services.ICurrentConsoleService currentConsoleService) ? currentConsoleService.CurrentConsoleType : null;

		public bool IsAllAuthenticatedUsersLinked
		{
			get => _isAllAuthenticatedUsersLinked;
			set
			{
				if (value != _isAllAuthenticatedUsersLinked)
				{
					_isAllAuthenticatedUsersLinked = value;
					Flush();
				}
			}
		}

		public bool ShouldUseFeedWebview
		{
			get => _shouldUseFeedWebview;
			set
			{
				if (value != _shouldUseFeedWebview)
				{
					_shouldUseFeedWebview = value;
					Flush();
				}
			}
		}

		[JsonIgnore] public string LastRequestedVideoUrl => Mvx.TryResolve(out IWolfTrackingService trackingService) ? trackingService.LastRequestedVideoUrl : null;

        /// <summary>
        /// Returns the live stack, not a copy. Changes made through it skip the update lock and
        /// Flush, and AddNewStackedActivityLog and RemoveActivityLogByGuid replace it with a new
        /// instance, which callers holding the old one will not see.
        /// </summary>
        [JsonIgnore] public Stack<UploadWorkoutLogsServiceItem> StackedActivityLogs => stackedActivityLogs;
    }
}
