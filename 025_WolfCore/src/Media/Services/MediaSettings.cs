/*
 * Holds trainer, music and strength-mirror system volumes, each clamped to 0..1, and persists them
 * to the blob cache under fixed keys. Instances come from CreateAsync, which runs InitializeAsync.
 * That method initializes the FeedFm toggle service first, then loads the three volumes with their
 * defaults, and then moves the old cached FeedFm flag into the toggle service once. Volume updates
 * change memory and write to the cache only when commit is true. The FeedFm disabled flag is not
 * stored here; it is the inverse of the toggle service's per-user enabled value.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Mathematics;
using fenreVio.Logger;
using System;
using System.Threading.Tasks;

namespace Wolf.Core.Media.Services
{
	public class MediaSettings : IMediaSettings
	{
		public const float DefaultStrengthMirrorSystemVolume = 0.25f;
		public const float DefaultMusicVolume = .5f;
		public const float DefaultTrainerVolume = 1f;

        private const string HasTransitionedToFeedFmToggleSettingServiceKey = "HasTransitionedToFeedFmToggleSettingService";
		private const string CLASS = nameof(IMediaSettings);

		private readonly IBlobCacheService cacheService;
		private readonly IFeedFmToggleSettingService feedFmToggleSettingService;
        private readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;

		public float TrainerVolume { get; protected set; } = DefaultTrainerVolume;
		public float MusicVolume { get; protected set; } = DefaultMusicVolume;
		public float StrengthMirrorSystemVolume { get; protected set; } = DefaultStrengthMirrorSystemVolume;

		/// <summary>
		/// Clamping keeps volumes at zero or above, so muted in practice means exactly zero.
		/// </summary>
		public bool TrainerVolumeMuted => TrainerVolume < float.Epsilon;
		public bool MusicVolumeMuted => MusicVolume < float.Epsilon;
		public bool StrengthMirrorSystemVolumeMuted => StrengthMirrorSystemVolume < float.Epsilon;

		public bool HasDisabledFeedFmPlayback
		{
			// With no toggle service, enabled counts as true, so playback reads as not disabled.
			get => !(feedFmToggleSettingService?.FeedFmEnabledForCurrentUser ?? true);
			set => feedFmToggleSettingService?.SetFeedFmToggleSettingForCurrentUser(!value);
		}

		public bool SecretSettingFeedFmOverrideUserStation { get; set; }

		/// <summary>
		/// Protected, so outside callers must use CreateAsync and receive an initialized instance.
		/// Every dependency may be null, and each use guards against it.
		/// </summary>
		protected MediaSettings(IBlobCacheService cacheService = null, IFeedFmToggleSettingService feedFmToggleSettingService = null, Shire.Core.ShireMvx.IDeviceInformation deviceInformation = null)
		{
			this.cacheService = cacheService;
			this.feedFmToggleSettingService = feedFmToggleSettingService;
            this.deviceInformation = deviceInformation;
		}

		private async Task<IMediaSettings> InitializeAsync()
		{
			if (feedFmToggleSettingService != null)
			{
				// Runs before the migration below, so the migrated values are written after the
				// toggle service has loaded its state.
				await feedFmToggleSettingService.InitializeAsync();
			}

			if (cacheService != null)
			{
				// Stored values are clamped again on load, and each read is passed the matching
				// default.
				TrainerVolume = MathUtils.Clamp(await cacheService.GetFromCache<float>("TrainerVolume", CLASS, "", false, DefaultTrainerVolume), 0, 1);
				MusicVolume = MathUtils.Clamp(await cacheService.GetFromCache<float>("MusicVolume", CLASS, "", false, DefaultMusicVolume), 0, 1);
				StrengthMirrorSystemVolume = MathUtils.Clamp(await cacheService.GetFromCache<float>("StrengthMirrorSystemVolume", CLASS, "", false, DefaultStrengthMirrorSystemVolume), 0, 1);
				await TransitionFeedFmToggleSettingToServiceIfNecessary(cacheService);
			}

			return this;
		}

		private async Task TransitionFeedFmToggleSettingToServiceIfNecessary(IBlobCacheService cache)
		{
            // The migration runs only when the device is built-in or device information is null,
            // because null == false evaluates to false.
            if (deviceInformation?.IsBuiltIn == false) { return; }

			var hasTransitioned = await cache.GetFromCache<bool>(HasTransitionedToFeedFmToggleSettingServiceKey, CLASS);
			if (hasTransitioned) { return; }

			// SetFeedFmToggleSettingForAllUsers exists only on the concrete type. With any other
			// implementation nothing is migrated and no marker is written, so this check repeats
			// on each start.
			if (feedFmToggleSettingService is FeedFmToggleSettingService concreteFeedFmToggleSettingService)
			{
				try
				{
					var migratedValue = await cache.GetFromCache<bool>("HasDisabledFeedFmPlayback", CLASS);
					// The old value meant disabled, so it is inverted into the enabled flag for
					// every authenticated user.
					concreteFeedFmToggleSettingService.SetFeedFmToggleSettingForAllUsers(!migratedValue);
				}
				catch (Exception ex)
				{
					Log.Error("Audio", $"{ex.GetType().Name} occurred in {nameof(MediaSettings)}.{nameof(TransitionFeedFmToggleSettingToServiceIfNecessary)}: ", ex);
				}
				// Written even after a logged failure, so a failed migration is not retried.
				StoreProperty(HasTransitionedToFeedFmToggleSettingServiceKey, true);

			}
		}

		public static Task<IMediaSettings> CreateAsync(IBlobCacheService cacheService, IFeedFmToggleSettingService feedFmToggleSettingService, Shire.Core.ShireMvx.IDeviceInformation deviceInformation)
		{
			var mediaSettings = new MediaSettings(cacheService, feedFmToggleSettingService, deviceInformation);
			return mediaSettings.InitializeAsync();
		}

		public void UpdateTrainerVolume(float newVolume, bool commit)
		{
			TrainerVolume = MathUtils.Clamp(newVolume, 0, 1);
			if (commit) { CommitTrainerVolumeToStorage(); }
		}

		public void UpdateMusicVolume(float newVolume, bool commit)
		{
			MusicVolume = MathUtils.Clamp(newVolume, 0, 1);
			if (commit) { CommitMusicVolumeToStorage(); }
		}

		public void UpdateStrengthMirrorSystemVolume(float newVolume, bool commit)
		{
			StrengthMirrorSystemVolume = MathUtils.Clamp(newVolume, 0, 1);
			if (commit) { CommitStrengthMirrorSystemVolumeToStorage(); }
		}

		public void ResetTrainerVolumeToDefault()
		{
			UpdateTrainerVolume(DefaultTrainerVolume, true);
		}

		public void ResetMusicVolumeToDefault()
		{
			UpdateMusicVolume(DefaultMusicVolume, true);
		}

		public virtual void CommitTrainerVolumeToStorage()
		{
			StoreProperty("TrainerVolume", TrainerVolume);
		}

		public virtual void CommitMusicVolumeToStorage()
		{
			StoreProperty("MusicVolume", MusicVolume);
		}

		public virtual void CommitStrengthMirrorSystemVolumeToStorage()
		{
			StoreProperty("StrengthMirrorSystemVolume", StrengthMirrorSystemVolume);
		}

		private void StoreProperty<TData>(string key, TData data)
		{
			cacheService?.Flush(data, key, CLASS);
		}
	}
}
