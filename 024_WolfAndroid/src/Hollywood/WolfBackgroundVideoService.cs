/*
 * Runs as an Android foreground service that keeps workout video playback alive in the background.
 * It shows an ongoing notification, holds a screen-bright wake lock and a high-performance Wi-Fi
 * lock, and manages audio focus for the media service. OnCreate schedules AcquireLocks on a worker
 * thread, which resolves services from Mvx, requests focus and takes both locks; OnStartCommand
 * promotes the service to foreground once per start. Audio focus changes, and the app returning to
 * the foreground, drive IMediaService.LockAudioFocus to mute, duck or restore volume. CleanUp runs
 * at most once under cleanUpGate and undoes all of this, and AcquireLocks skips its work once
 * cleanup has run.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Net.Wifi;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.App;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using fenreVio.Video.Android;
using MvvmCross.Platform;
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.InWorkout;
using Wolf.Core.Media;
using AppLifecycleService = Shire.Core.Services.AppLifecycleService;

namespace Wolf.Android.Hollywood
{
	[Service(Name = "com.fenrevio.wolf.BackgroundVideoService")]
	public class WolfBackgroundVideoService
		: Service, AudioManager.IOnAudioFocusChangeListener
	{
		private const string LogTag = "BackgroundVideoService";
		public const int ServiceRunningNotificationId = 10000;

		public const string ServiceStartedKey = "has_service_been_started";
		public const string BroadcastMessageKey = "broadcast_message";
		public const string NotificationBroadcastAction = "Wolf.VideoPlayback.Notification.Action";
		public const string NotificationChannelId = "fenrevio_video_background_service";
		public const string NotificationChannelName = "fenreVio Video Background Service";

		// Actions
		public const string StartServiceAction = "Wolf.VideoPlayback.Start";
		public const string StopServiceAction = "Wolf.VideoPlayback.Stop";
		public const string RestartTimerAction = "Wolf.VideoPlayback.Restart";
		public const string MainActivityAction = "Wolf.VideoPlayback.MainActivity";

		/// <summary>
		/// This volume is passed to LockAudioFocus when another app takes transient focus that
		/// allows ducking.
		/// </summary>
		private const float DuckVolume = 0.2f;

		private IVideoService videoService;
		private IAppLifecycleService lifecycleService;
		private IMediaService mediaService;
		private AudioManager audioManager;
		/// <summary>
		/// The last request is kept on Android O and later because abandoning focus needs the same
		/// request object.
		/// </summary>
		private AudioFocusRequestClass audioFocusRequest;

		private bool isStarted;
		private PowerManager.WakeLock wakeLock;
		private WifiManager.WifiLock wifiLock;

		public override void OnCreate()
		{
			base.OnCreate();
			// AcquireLocks runs off the main thread and may finish before or after OnStartCommand;
			// if CleanUp takes the gate first, it does nothing.
			Task.Run(AcquireLocks);
		}

		private void AcquireLocks()
		{
			lock (cleanUpGate)
			{
				if (cleanedUp)
				{
					return;
				}

				// Passing true makes a failed IVideoService resolve log an error here.
				InitializeServicesIfNeeded(true);

				// audioManager must be set before RequestAudioFocus, which returns Failed while it
				// is null.
				audioManager = (AudioManager)ApplicationContext.GetSystemService(AudioService);
				var focusRequest = RequestAudioFocus();
				// Each result other than Granted goes through OnAudioFocusChange so the media
				// service starts muted; any other non-delayed result maps to Loss, which also
				// abandons the request.
				if (focusRequest == AudioFocusRequest.Delayed)
				{
					// A delayed request stays silent, holding the request, until its gain arrives.
					OnAudioFocusChange(AudioFocus.LossTransient);
				}
				else if (focusRequest != AudioFocusRequest.Granted)
				{
					OnAudioFocusChange(AudioFocus.Loss);
				}

				// Aqcuire locks to maintain background execution for long-running tasks
				var powerManager = ApplicationContext.GetSystemService(PowerService) as PowerManager;
				var wifiManager = ApplicationContext.GetSystemService(WifiService) as WifiManager;
				// ScreenBright keeps the screen on at full brightness and FullHighPerf keeps Wi-Fi
				// in high-performance mode for as long as the locks are held.
				wakeLock = powerManager.NewWakeLock(WakeLockFlags.ScreenBright, "workoutWakeLock");
				wifiLock = wifiManager.CreateWifiLock(WifiMode.FullHighPerf, "workoutWifiLock");
				wakeLock.Acquire();
				wifiLock.Acquire();
			}
		}

		/// <summary>
		/// Each of the three services is resolved from Mvx only while its field is null, so
		/// repeated calls from AcquireLocks and OnStartCommand keep the instances already found.
		/// </summary>
		private void InitializeServicesIfNeeded(bool logFailures = false)
		{
			if (videoService is null)
			{
				if (!Mvx.TryResolve(out videoService) && logFailures)
				{
					Log.Error(LogTag, "Could not resolve IVideoService in WolfBackgroundVideoService");
				}
				else
				{
					Log.Trace(LogTag, "Resolved IVideoService in WolfBackgroundVideoService");
				}
			}

			// Don't rely on PlayerManager, just use these services so sound always respects AppState
			if (lifecycleService is null)
			{
				if (!Mvx.TryResolve(out lifecycleService))
				{
					Log.Error(LogTag, "Could not resolve IAppLifecycleService in WolfBackgroundVideoService");
				}
				else
				{
					// Unsubscribing first keeps a single subscription even if the handler is
					// attached again.
					lifecycleService.AppStateChanged -= LifecycleService_AppStateChanged;
					lifecycleService.AppStateChanged += LifecycleService_AppStateChanged;
					Log.Trace(LogTag, "Resolved IAppLifecycleService in WolfBackgroundVideoService");
				}
			}

			if (mediaService is null)
			{
				if (!Mvx.TryResolve(out mediaService))
				{
					Log.Error(LogTag, "Could not resolve IMediaService in WolfBackgroundVideoService");
				}
				else
				{
					Log.Trace(LogTag, "Resolved IMediaService in WolfBackgroundVideoService");
				}
			}
		}

		private void LifecycleService_AppStateChanged(object sender, global::Shire.Core.Services.AppStateEventArgs e)
		{
			// On a return to the foreground, focus is requested again, and volume is restored
			// through the Gain path only if the request is granted immediately; other results
			// leave the volume unchanged.
			if (e.CurrentState == AppLifecycleService.AppState.Foreground &&
				RequestAudioFocus() == AudioFocusRequest.Granted)
			{
				OnAudioFocusChange(AudioFocus.Gain);
			}
		}

		public override StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId)
		{
			var action = intent?.Action;

			// A null intent, a null action and the explicit start action all take the start
			// branch; any action other than start or stop is ignored.
			if (intent == null || action == null || action.Equals(StartServiceAction))
			{
				if (intent == null || action == null)
				{
					// Re-do everything after being recreated after app process is killed
					Log.Trace(LogTag, "Got null intent - recovering service and registering for foreground again");
				}

				InitializeServicesIfNeeded();

				// isStarted keeps repeated start commands from calling StartForeground again.
				if (isStarted)
				{
					Log.Trace(LogTag, "Ignored start service action - video background service already running");
				}
				else
				{
					isStarted = true;
					RegisterForegroundService();
				}
			}
			else if (action.Equals(StopServiceAction))
			{
				Log.Trace(LogTag, "Stopping video background service");
				// Passing true removes the notification before stopping; CleanUp then runs from
				// OnDestroy.
				StopForeground(true);
				StopSelf();
				isStarted = false;
			}

			// Sticky asks the system to recreate the service after its process is killed,
			// delivering the null intent handled above.
			return StartCommandResult.Sticky;
		}

		private void RegisterForegroundService()
		{
			Log.Trace(LogTag, "Starting video background service");

			// The channel must exist before the notification is built, because on O and later a
			// notification is posted to a channel.
			var channelId = CreateChannel(NotificationChannelId, NotificationChannelName);

			var notification = new NotificationCompat.Builder(this, channelId)
				.SetContentTitle("fenreVio")
				.SetContentText("")
				.SetSmallIcon(Resource.Drawable.notification_icon)
				.SetContentIntent(BuildShowWorkoutIntent())
				.SetOngoing(true)
				.Build();

			// Enlist this instance of the service as a foreground service
			StartForeground(ServiceRunningNotificationId, notification);
		}

		private string CreateChannel(string channelId, string channelName)
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				return "";
			}

			// Creating a channel with an existing id is allowed, so this runs on every
			// registration.
			var chan = new NotificationChannel(channelId, channelName, NotificationImportance.Default);
			var notificationManager = (NotificationManager)GetSystemService(NotificationService);
			notificationManager.CreateNotificationChannel(chan);
			return channelId;
		}

		private AudioFocusRequest RequestAudioFocus()
		{
			var focusRequestResult = AudioFocusRequest.Failed;

			if (audioManager == null)
			{
				Log.Error(LogTag, "Unable to request audio focus, audio manager is null");
				return focusRequestResult;
			}

			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				// Before O, the legacy listener-based call on the music stream is used, and
				// delayed gain is not available.
				focusRequestResult = audioManager.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
				Log.Trace(LogTag, $"Got focus initial value: {focusRequestResult}");
			}
			else
			{
				using (var builder = new AudioFocusRequestClass.Builder(AudioFocus.Gain))
				{
					using (var attributesBuilder = new AudioAttributes.Builder())
					{
						attributesBuilder.SetUsage(AudioUsageKind.Media)
							.SetContentType(AudioContentType.Movie)
							.SetLegacyStreamType(Stream.Music);

						builder
							.SetAudioAttributes(attributesBuilder.Build())
							.SetAcceptsDelayedFocusGain(true)
							.SetOnAudioFocusChangeListener(this);

						// Each call builds a new request and overwrites the stored one.
						audioFocusRequest = builder.Build();
					}
				}

				focusRequestResult = audioManager.RequestAudioFocus(audioFocusRequest);
			}

			return focusRequestResult;
		}

		private void ReleaseAudioFocus()
		{
			if (audioManager == null)
			{
				Log.Error(LogTag, "Unable to release audio focus, audio manager is null");
				return;
			}

			// This must match the API used in RequestAudioFocus; on O and later it abandons the
			// last stored request.
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
				audioManager.AbandonAudioFocus(this);
			else
				audioManager.AbandonAudioFocusRequest(audioFocusRequest);
		}

		#region Dispatch a notification to resume to foreground

		private PendingIntent BuildShowWorkoutIntent()
		{
			// If IDeviceInformation is not resolved, InWorkoutView is used; only a resolved
			// non-tablet device gets PhoneInWorkoutView.
			Mvx.TryResolve(out IDeviceInformation deviceInformation);
			var notificationActivityType = typeof(InWorkoutView);

			if (deviceInformation != null && !deviceInformation.IsTablet)
			{
				notificationActivityType = typeof(PhoneInWorkoutView);
			}

			var notificationIntent = new Intent(this, notificationActivityType);
			notificationIntent.SetAction(MainActivityAction);
			notificationIntent.PutExtra(ServiceStartedKey, true);

			// UpdateCurrent replaces the extras of an existing pending intent with request code 0,
			// and Mutable gives the explicit mutability flag that newer Android versions require.
			var pendingIntent = PendingIntent.GetActivity(this, 0, notificationIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Mutable);
			return pendingIntent;
		}
		#endregion

		#region System lifecycle calls

		public override IBinder OnBind(Intent intent)
		{
			// Returning null means the service can only be started, not bound.
			return null;
		}

		public override void OnTaskRemoved(Intent rootIntent)
		{
			Log.Trace(LogTag, "OnTaskRemoved");

			base.OnTaskRemoved(rootIntent);

			// StopSelf and CleanUp run before the process is killed so that focus, the locks and
			// the notification are released; if OnDestroy runs later, the gate makes its cleanup
			// do nothing.
			StopSelf();

			CleanUp();

			Process.KillProcess(Process.MyPid());
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			CleanUp();
		}

		/// <summary>
		/// AcquireLocks and CleanUp share this gate so cleanup cannot run while the locks are being
		/// taken, and neither does its work once cleanedUp is set.
		/// </summary>
		private readonly object cleanUpGate = new object();
		private bool cleanedUp;
		private void CleanUp()
		{
			lock (cleanUpGate)
			{
				if (cleanedUp)
				{
					return;
				}

				if (lifecycleService is not null)
				{
					lifecycleService.AppStateChanged -= LifecycleService_AppStateChanged;
				}

				// Focus is abandoned while audioManager and audioFocusRequest are still set,
				// because ReleaseAudioFocus needs both.
				ReleaseAudioFocus();

				audioFocusRequest = audioFocusRequest?.DisposeSafe();
				audioManager = null;
				videoService = null;
				mediaService = null;

				// Locks are released only if AcquireLocks ran before cleanup and created them.
				wakeLock?.Release();
				wifiLock?.Release();
				wakeLock = null;
				wifiLock = null;
				var notificationManager = (NotificationManager)GetSystemService(NotificationService);
				// Cancels the foreground notification by the same id that StartForeground used.
				notificationManager.Cancel(ServiceRunningNotificationId);

				cleanedUp = true;
			}
		}

		#endregion

		public void OnAudioFocusChange(AudioFocus focusChange)
		{
			// mediaService is also null when Mvx could not resolve it, so focus is abandoned
			// instead of being held with no player to control.
			if (mediaService is null)
			{
				// We can get here if the CleanUp() ended up stopping us
				ReleaseAudioFocus();
				Log.Trace(LogTag, "Ignored OnAudioFocusChange - mediaService is null");
				return;
			}

			switch (focusChange)
			{
				// Transient losses keep the focus request so that a later Gain restores the
				// volume; only a permanent Loss abandons focus.
				case AudioFocus.LossTransientCanDuck:
					Log.Trace(LogTag, "Ducking volume on transient loss");
					mediaService.LockAudioFocus(true, DuckVolume);
					break;
				case AudioFocus.LossTransient:
					Log.Trace(LogTag, "Setting 0 volume on transient focus loss");
					mediaService.LockAudioFocus(true);
					break;
				case AudioFocus.Loss:
					Log.Trace(LogTag, "Setting 0 volume on focus loss");
					ReleaseAudioFocus();
					mediaService.LockAudioFocus(true);
					break;
				case AudioFocus.Gain:
					Log.Trace(LogTag, "Restoring video volume on focus gain");
					mediaService.LockAudioFocus(false);
					break;
				default:
					Log.Trace(LogTag, $"Ignoring focus change: {focusChange}");
					break;
			}
		}
	}

}
