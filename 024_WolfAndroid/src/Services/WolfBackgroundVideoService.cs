/*
 * Android service that keeps a workout's video and music playing in the background. It holds the
 * screen and Wi-Fi awake, manages audio focus and runs as a foreground service with an ongoing
 * notification. OnCreate resolves the app services, requests audio focus and takes the locks.
 * OnStartCommand starts or stops foreground mode, and focus changes set the two players' volumes.
 * When the app returns to the foreground it asks for focus again, and OnDestroy releases focus,
 * the locks and the notification.
 */
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Com.Google.Android.Exoplayer2;
using fenreVio.Android.Video;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
	[Service]
	public class WolfBackgroundVideoService : Service, AudioManager.IOnAudioFocusChangeListener
	{
		const string LogTag = "BackgroundVideoService";

		/// <summary>
		/// Notification id used both to start foreground mode and to cancel the notification in
		/// OnDestroy.
		/// </summary>
		public const int ServiceRunningNotificationId = 10000;

		public const string ServiceStartedKey = "has_service_been_started";
		public const string BroadcastMessageKey = "broadcast_message";
		public const string NotificationBroadcastAction = "Wolf.VideoPlayback.Notification.Action";
		public const string StartServiceAction = "Wolf.VideoPlayback.Start";
		public const string StopServiceAction = "Wolf.VideoPlayback.Stop";
		public const string RestartTimerAction = "Wolf.VideoPlayback.Restart";
		public const string MainActivityAction = "Wolf.VideoPlayback.MainActivity";

		/// <summary>
		/// Volume used for both players while another app may duck them.
		/// </summary>
		const float DuckVolume = 0.2f;

		ILocalSettings localSettings;
		IVideoService videoService;
		IAppLifecycleService lifecycleService;

		AudioManager audioManager;
		AudioFocusRequestClass audioFocusRequest;

		/// <summary>
		/// Stops a second start action from posting the foreground notification again.
		/// </summary>
		bool isStarted;

		global::Android.OS.PowerManager.WakeLock wakeLock;
		global::Android.Net.Wifi.WifiManager.WifiLock wifiLock;

		/// <summary>
		/// Null when the video service is unresolved or its pre-buffered player is not a
		/// CombinedAudioVideoPlayer; SetPlayerVolume skips nulls.
		/// </summary>
		SimpleExoPlayer videoPlayer => (videoService?.PreBufferedVideoPlayer as CombinedAudioVideoPlayer)?.VideoPlayer;
		SimpleExoPlayer audioPlayer => (videoService?.PreBufferedVideoPlayer as CombinedAudioVideoPlayer)?.AudioPlayer;

		public override void OnCreate()
		{
			base.OnCreate();

			InitializeServicesIfNeeded(logFailures: true);

			audioManager = (AudioManager)ApplicationContext.GetSystemService(Context.AudioService);

			// audioManager must be assigned before this call, since RequestAudioFocus uses it.
			var focusRequest = RequestAudioFocus();
			if (focusRequest == AudioFocusRequest.Delayed)
			{
				// Silent, still holding the request, until the accepted delayed gain arrives.
				OnAudioFocusChange(AudioFocus.LossTransient);
			}
			else if (focusRequest != AudioFocusRequest.Granted)
			{
				// Emulate an audio focus gone away if we couldn't get audio focus on start.
				OnAudioFocusChange(AudioFocus.Loss);
			}

			PowerManager powerManager = ApplicationContext.GetSystemService(Context.PowerService) as PowerManager;
			global::Android.Net.Wifi.WifiManager wifiManager = ApplicationContext.GetSystemService(Context.WifiService) as global::Android.Net.Wifi.WifiManager;

			// Keeps the screen bright and the Wi-Fi up for the service's lifetime; both locks are
			// released in OnDestroy.
			wakeLock = powerManager.NewWakeLock(WakeLockFlags.ScreenBright, "workoutWakeLock");
			wifiLock = wifiManager.CreateWifiLock("workoutWifiLock");
			wakeLock.Acquire();
			wifiLock.Acquire();
		}

		/// <summary>
		/// Resolves only the services still missing, so it can run again after a restart. Only
		/// OnCreate passes logFailures, so only its failures for the first two services are logged
		/// as errors.
		/// </summary>
		void InitializeServicesIfNeeded(bool logFailures = false)
		{
			if (localSettings == null)
			{
				if(!Mvx.TryResolve(out localSettings) && logFailures)
				{
					Log.Error(LogTag, "Could not resolve ILocalSettings in WolfBackgroundVideoService", null);
				}
				else
				{
					Log.Trace(LogTag, "Resolved ILocalSettings in WolfBackgroundVideoService", null);
				}
			}

			if (videoService == null)
			{
				if(!Mvx.TryResolve(out videoService) && logFailures)
				{
					Log.Error(LogTag, "Could not resolve IVideoService in WolfBackgroundVideoService", null);
				}
				else
				{
					Log.Trace(LogTag, "Resolved IVideoService in WolfBackgroundVideoService", null);
				}
			}

			if (lifecycleService == null)
			{
				if (!Mvx.TryResolve(out lifecycleService))
				{
					Log.Error(LogTag, "Could not resolve IAppLifecycleService in WolfBackgroundVideoService", null);
					return;
				}

				// Removing the handler before adding it keeps it from being attached twice.
				lifecycleService.AppStateChanged -= LifecycleService_AppStateChanged;
				lifecycleService.AppStateChanged += LifecycleService_AppStateChanged;
				Log.Trace(LogTag, "Resolved IAppLifecycleService in WolfBackgroundVideoService", null);
			}
		}

		/// <summary>
		/// A return to the foreground is the only place focus is asked for again after a full loss;
		/// if granted, the saved volumes are restored.
		/// </summary>
		void LifecycleService_AppStateChanged(object sender, AppStateEventArgs e)
		{
			if (e.CurrentState == AppLifecycleService.AppState.Foreground)
			{
				var focusRequest = RequestAudioFocus();
				if (focusRequest == AudioFocusRequest.Granted)
				{
					OnAudioFocusChange(AudioFocus.Gain);
				}
			}
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			// A null intent or null action is handled like a start.
			if (intent == null || intent.Action == null || intent.Action.Equals(StartServiceAction))
			{
				if (intent == null || intent.Action == null)
				{
					Log.Trace(LogTag, "Got null intent - recovering service and registering for foreground again", null);
				}

				InitializeServicesIfNeeded();

				if (isStarted)
				{
					Log.Trace(LogTag, "Ignored start service action - video background service already running", null);
				}
				else
				{
					isStarted = true;
					RegisterForegroundService();
				}
			}
			else if (intent.Action.Equals(StopServiceAction))
			{
				Log.Trace(LogTag, "Stopping video background service", null);

				StopForeground(true);
				StopSelf();

				isStarted = false;
			}

			// Sticky asks the system to restart the service after it is killed, which is what
			// brings in the null intent above.
			return StartCommandResult.Sticky;
		}

		void RegisterForegroundService()
		{
			Log.Trace(LogTag, "Starting video background service", null);

			var notification = new Notification.Builder(this)
							   .SetContentTitle("Workout Studio")
							   .SetContentText("")
							   .SetSmallIcon(Resource.Drawable.ic_notif)
							   .SetContentIntent(BuildShowWorkoutIntent())
							   .SetOngoing(true)
							   .Build();

			StartForeground(ServiceRunningNotificationId, notification);
		}

		/// <summary>
		/// Before Android O it uses the legacy stream request. From O on it builds a media/movie
		/// focus request that accepts a delayed gain and reports changes to this listener.
		/// </summary>
		AudioFocusRequest RequestAudioFocus()
		{
			AudioFocusRequest focusGainRequest = AudioFocusRequest.Failed;
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				focusGainRequest = audioManager.RequestAudioFocus(this, Stream.Music, AudioFocus.Gain);
				Log.Trace(LogTag, $"Got focus initial value: {focusGainRequest}", null);
			}
			else
			{
				using (var builder = new AudioFocusRequestClass
						 .Builder(AudioFocus.Gain))
				{
					using (var attrsBuilder = new AudioAttributes
							  .Builder())
					{
						attrsBuilder.SetUsage(AudioUsageKind.Media)
							.SetContentType(AudioContentType.Movie)
							.SetLegacyStreamType(Stream.Music);
						builder.SetAudioAttributes(attrsBuilder.Build())
							   .SetAcceptsDelayedFocusGain(true)
							   .SetOnAudioFocusChangeListener(this);
						// Kept in a field because abandoning focus on O and later needs the same
						// request object.
						audioFocusRequest = builder.Build();
					}
				}

				focusGainRequest = audioManager.RequestAudioFocus(audioFocusRequest);
			}

			return focusGainRequest;
		}

		void ReleaseAudioFocus()
		{
			if (Build.VERSION.SdkInt < BuildVersionCodes.O)
			{
				audioManager.AbandonAudioFocus(this);
			}
			else
			{
				audioManager.AbandonAudioFocusRequest(audioFocusRequest);
			}
		}

		PendingIntent BuildShowWorkoutIntent()
		{
			var intent = new Intent(this, typeof(Views.InWorkout.InWorkoutView));
			intent.SetAction(MainActivityAction);
			intent.PutExtra(ServiceStartedKey, true);
			// Tapping the notification opens the in-workout view, flagged as started from this
			// service.
			return PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
		}


		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			if (lifecycleService != null)
			{
				lifecycleService.AppStateChanged -= LifecycleService_AppStateChanged;
			}

			ReleaseAudioFocus();

			audioFocusRequest = audioFocusRequest?.DisposeSafe();
			audioManager = null;
			videoService = null;
			wakeLock.Release();
			wifiLock.Release();
			wakeLock = null;
			wifiLock = null;

			var notificationManager = (NotificationManager)GetSystemService(Context.NotificationService);
			notificationManager.Cancel(ServiceRunningNotificationId);
		}

		/// <summary>
		/// Gain restores the saved trainer and music volumes, using 1.0 for any that cannot be
		/// read. A transient loss mutes both players and a duckable loss sets both to 0.2. A full
		/// loss also gives up focus.
		/// </summary>
		public void OnAudioFocusChange(AudioFocus focusChange)
		{
			switch (focusChange)
			{
				case AudioFocus.Gain:
					Log.Trace(LogTag, $"Restoring video volume on focus gain {localSettings?.LastTrainerVolume} - {localSettings?.LastMusicVolume}", null);
					SetPlayerVolume(videoPlayer, localSettings?.LastTrainerVolume ?? 1.0f);
					SetPlayerVolume(audioPlayer, localSettings?.LastMusicVolume ?? 1.0f);
					break;

				case AudioFocus.LossTransient:
					Log.Trace(LogTag, "Setting 0 volume on transient focus loss", null);
					SetPlayerVolume(videoPlayer, 0.0f);
					SetPlayerVolume(audioPlayer, 0.0f);
					break;

				case AudioFocus.LossTransientCanDuck:
					Log.Trace(LogTag, "Ducking volume on transient loss", null);
					SetPlayerVolume(videoPlayer, DuckVolume);
					SetPlayerVolume(audioPlayer, DuckVolume);
					break;

				case AudioFocus.Loss:
					Log.Trace(LogTag, "Setting 0 volume on focus loss", null);
					ReleaseAudioFocus();
					SetPlayerVolume(videoPlayer, 0.0f);
					SetPlayerVolume(audioPlayer, 0.0f);
					break;

				default:
					Log.Trace(LogTag, $"Ignoring focus change: {focusChange}", null);
					break;
			}
		}

		void SetPlayerVolume(SimpleExoPlayer player, float volume)
		{
			if (player != null)
			{
				player.Volume = volume;
			}
		}
	}
}
