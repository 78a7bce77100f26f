/*
 * Copies media settings once from an older cache record into the current IMediaSettings. The
 * public entry point checks its arguments and wraps the real work so that no exception escapes.
 * The work reads a persisted "has checked" marker and stops if it is set. Otherwise it loads the
 * legacy record from the secure cache and pushes its volumes, plus the FeedFm flag on built-in
 * devices, into the settings with commit enabled. It then sets and flushes the marker whether or
 * not legacy data was found, so later starts skip the check.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Newtonsoft.Json;
using Wolf.Core.Services;
using Wolf.Core.Util;

namespace Wolf.Core.Media.Services
{
	public class MediaSettingsDataMigrationUtil
	{
		const string LogTag = "Media";

		const string LegacyVersionSettingsKey = "local-settings";

		/// <summary>
		/// A single shared instance; the private constructor prevents creating others.
		/// </summary>
		public static MediaSettingsDataMigrationUtil Shared { get; } = new MediaSettingsDataMigrationUtil();

		MediaSettingsDataMigrationUtil() { }

		public async Task TransferMediaSettingsDataIfNecessary(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager, IMediaSettings mediaSettings, Shire.Core.ShireMvx.IDeviceInformation deviceInformation)
		{
			// Each required dependency is checked first, and a null one is logged and ends the
			// call. deviceInformation may be null, which only skips the FeedFm flag.
			if (blobCacheService == null)
			{
				Log.Error(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)}.{nameof(TransferMediaSettingsDataIfNecessary)} called, but {nameof(blobCacheService)} was null.");
				return;
			}

			if (blobCacheFileManager == null)
			{
				Log.Error(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)}.{nameof(TransferMediaSettingsDataIfNecessary)} called, but {nameof(blobCacheFileManager)} was null.");
				return;
			}

			if (mediaSettings == null)
			{
				Log.Error(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)}.{nameof(TransferMediaSettingsDataIfNecessary)} called, but {nameof(mediaSettings)} was null.");
				return;
			}

			try
			{
				// Any exception from the migration is logged here rather than passed to the
				// caller.
				await UnsafeTransferMediaSettingsDataIfNecessary(blobCacheService, blobCacheFileManager, mediaSettings, deviceInformation);
			}
			catch (Exception e)
			{
				LogError(e, nameof(TransferMediaSettingsDataIfNecessary));
			}
		}

		async Task UnsafeTransferMediaSettingsDataIfNecessary(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager, IMediaSettings mediaSettings, Shire.Core.ShireMvx.IDeviceInformation deviceInformation)
		{
			MediaSettingsDataMigrationUtilStorage storage = null;
			try
			{
				// If loading throws, storage stays null. The migration still runs, but no marker
				// can be saved, so it runs again on the next start.
				storage = await MediaSettingsDataMigrationUtilStorage.LoadFromCache(blobCacheService, blobCacheFileManager).ConfigureAwait(false);
			}
			catch { }

			if (storage?.HasChecked ?? false)
			{
				Log.Info(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)} has already checked for legacy {nameof(MediaSettings)} data before.");
				return;
			}

			Log.Info(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)} has not yet checked for legacy {nameof(MediaSettings)} data. Checking now...");

			// Null means the legacy key was missing or could not be read.
			var legacyMediaSettingsData = await LoadOldMediaSettings(blobCacheService);
			if (legacyMediaSettingsData == null)
			{
				Log.Info(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)} did not find legacy {nameof(MediaSettings)} data.");
				if (storage != null)
				{
					await storage.MarkAsChecked().ConfigureAwait(false);
				}
				return;
			}

			Log.Info(LogTag, $"{nameof(MediaSettingsDataMigrationUtil)} found legacy {nameof(MediaSettings)} data:");
			// Logging the record is best effort; a serialization error is ignored.
			try { Log.Info(LogTag, JsonConvert.SerializeObject(legacyMediaSettingsData)); } catch { }

			// Each value goes through the settings' update methods with commit true, so the
			// settings object is asked to persist it under its own keys.
			mediaSettings.UpdateTrainerVolume(legacyMediaSettingsData.LastTrainerVolume, true);
			mediaSettings.UpdateMusicVolume(legacyMediaSettingsData.LastMusicVolume, true);
			mediaSettings.UpdateStrengthMirrorSystemVolume(legacyMediaSettingsData.LastPlatformMediaVolume, true);
            // Null device information counts as not built-in here, unlike the FeedFm migration
            // inside MediaSettings, which runs in that case.
            if (deviceInformation?.IsBuiltIn ?? false)
            {
                mediaSettings.HasDisabledFeedFmPlayback = legacyMediaSettingsData.HasDisabledFeedFmPlayback;
            }

			if (storage != null)
			{
				await storage.MarkAsChecked().ConfigureAwait(false);
			}
		}

		/**
		 * Load media settings from the old schema version.
		 */
		async Task<LegacySettingsDataSchema> LoadOldMediaSettings(IBlobCacheService blobCacheService)
		{
			try
			{
				// FirstAsync followed by ToTask turns the cache observable into a single awaitable
				// value.
				var mediaSettingsData = await blobCacheService.Secure
					.GetObject<LegacySettingsDataSchema>(LegacyVersionSettingsKey)
					.FirstAsync()
					.ToTask()
					.ConfigureAwait(false);

				return mediaSettingsData;
			}
			catch (KeyNotFoundException) { }
			catch (Exception e)
			{
				LogError(e, nameof(LoadOldMediaSettings));
			}
			return null;
		}

		static void LogError(Exception exception, string calledMethod)
		{
			Log.Error(LogTag, $"{exception.GetType().Name} caught in {nameof(MediaSettingsDataMigrationUtil)}.{calledMethod} ", exception);
		}

		class LegacySettingsDataSchema
		{
			public float LastMusicVolume { get; set; }
			public float LastTrainerVolume { get; set; }
			public float LastPlatformMediaVolume { get; set; }
			public bool HasDisabledFeedFmPlayback { get; set; }
		}

		/// <summary>
		/// Persisted marker object, saved through PersistentSettings under the fixed key below.
		/// </summary>
		class MediaSettingsDataMigrationUtilStorage : PersistentSettings
		{
			private const string CacheKey = "media-settings-data-migration-util";

			protected override string Key => CacheKey;

			public bool HasChecked { get; set; }

			public MediaSettingsDataMigrationUtilStorage(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager) : base(blobCacheService, blobCacheFileManager)
			{ }

			public static async Task<MediaSettingsDataMigrationUtilStorage> LoadFromCache(IBlobCacheService blobCacheService, IBlobCacheFileManager blobCacheFileManager)
			{
				try
				{
					var mediaSettingsDataMigrationUtilStorage = await blobCacheService.Secure
						.GetObject<MediaSettingsDataMigrationUtilStorage>(CacheKey)
						.FirstAsync()
						.ToTask()
						.ConfigureAwait(false);

					// The deserialized instance is given the current services so that a later
					// FlushAsync uses them.
					mediaSettingsDataMigrationUtilStorage.BlobCacheService = blobCacheService;
					mediaSettingsDataMigrationUtilStorage.BlobCacheFileManager = blobCacheFileManager;

					return mediaSettingsDataMigrationUtilStorage;
				}
				catch
				{
					return new MediaSettingsDataMigrationUtilStorage(blobCacheService, blobCacheFileManager);
				}
			}

			public async Task MarkAsChecked()
			{
				// Set before flushing so that the saved object records it.
				HasChecked = true;
				await FlushAsync().ConfigureAwait(false);
			}
		}
	}
}
