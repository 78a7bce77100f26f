/*
 * Keeps a per-user on/off flag for FeedFm playback in an in-memory dictionary keyed by user id,
 * and mirrors each write to the blob cache under a key made from a device-dependent stub plus the
 * user id. InitializeAsync copies the current user's stored flag into the dictionary.
 * FeedFmEnabledForCurrentUser then reads from the dictionary, falling back to a default from a
 * lazily resolved availability service. Writes update the dictionary and flush to the cache in the
 * same call, so a later read sees the new value without touching storage.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Music.FeedFm;

namespace Wolf.Core.Media.Services
{
	public class FeedFmToggleSettingService : IFeedFmToggleSettingService
	{
		const int ReadFromCacheTimeoutMs = 1000;
		const string CLASS = nameof(FeedFmToggleSettingService);

		private readonly IFenrevioApiService api;
		private readonly IBlobCacheService cacheService;


		/// <summary>
		/// Built-in and other devices use separate key prefixes, so their stored values never
		/// overlap; e.g. user "u1" on a built-in device maps to "FeedFmEnabled_u1".
		/// </summary>
		private string FeedFmEnabledForUserKeyStub =>
			deviceInformation.IsBuiltIn ? "FeedFmEnabled" : "FeedFmEnabledNonDefault";

		public bool FeedFmEnabledForCurrentUser => GetFeedFmEnabledForCurrentUser();

		/// <summary>
		/// A user with no entry here reads as DefaultEnabledState, not as false.
		/// </summary>
		protected readonly Dictionary<string, bool> FeedFmEnabledForCurrentUserDict = new Dictionary<string, bool>();

		public FeedFmToggleSettingService(
			IFenrevioApiService api,
			IBlobCacheService cacheService,
			Shire.Core.ShireMvx.IDeviceInformation deviceInformation)
		{
			this.api = api;
			this.cacheService = cacheService;
			this.deviceInformation = deviceInformation;
		}

		private bool GetFeedFmEnabledForCurrentUser()
		{
			// With no signed-in user there is no key to look up, so the default is returned.
			if (string.IsNullOrEmpty(api?.CurrentlyAuthenticatedUserId)) { return DefaultEnabledState; }
			var userIdKey = api.CurrentlyAuthenticatedUserId;
			if (FeedFmEnabledForCurrentUserDict.ContainsKey(userIdKey))
			{
				return FeedFmEnabledForCurrentUserDict[userIdKey];
			}
			return DefaultEnabledState;
		}

		/// <summary>
		/// Resolves the availability service from the container on first use and keeps it in the
		/// field. If resolution fails, it is tried again on the next read, and true is returned
		/// meanwhile.
		/// </summary>
		private bool DefaultEnabledState
        {
            get
            {
				if (feedFmAvailabilityService == null)
				{
					Mvx.TryResolve<IFeedFmAvailabilityService>(out feedFmAvailabilityService);
				}
				return feedFmAvailabilityService?.GetDefaultEnabledState() ?? true;
            }
        }

		public void SetFeedFmToggleSettingForCurrentUser(bool enabled)
		{
			if (string.IsNullOrEmpty(api?.CurrentlyAuthenticatedUserId)) { return; }
			SetFeedFmToggleSettingForUser(enabled, api.CurrentlyAuthenticatedUserId);
		}

		public void SetFeedFmToggleSettingForAllUsers(bool enabled)
		{
			// Writes the same value for every authenticated user, one dictionary entry and one
			// cache key per user id.
			api?.AuthenticatedUsers?.DoForEach(x => SetFeedFmToggleSettingForUser(enabled, x.Id), true);
		}

		protected void SetFeedFmToggleSettingForUser(bool enabled, string userId)
		{
			FeedFmEnabledForCurrentUserDict[userId] = enabled;
			var key = GenerateCacheStorageKeyForUser(userId);
			// Stored as bool? because InitializeAsync reads the key back as bool? and copies it
			// only when HasValue is true.
			bool? booleanByNullableBoolean = enabled;
			StoreProperty(key, booleanByNullableBoolean);
		}

		protected string GenerateCacheStorageKeyForUser(string userId)
		{
			return FeedFmEnabledForUserKeyStub + "_" + userId;
		}

		protected void StoreProperty<TData>(string key, TData data)
		{
			cacheService?.Flush(data, key, CLASS);
		}

		private IFeedFmAvailabilityService feedFmAvailabilityService;
        private readonly Shire.Core.ShireMvx.IDeviceInformation deviceInformation;

        public async Task InitializeAsync()
		{
			try
			{
				var currentUserId = api.CurrentlyAuthenticatedUserId;
				var key = GenerateCacheStorageKeyForUser(currentUserId);
				// Only the current user's key is loaded here; other users keep the default until a
				// value is set for them.
				bool? isFeedFmEnabledForCurrentUser = await cacheService.GetFromCache<bool?>(key, CLASS);
				if (isFeedFmEnabledForCurrentUser.HasValue)
				{
					FeedFmEnabledForCurrentUserDict[currentUserId] = isFeedFmEnabledForCurrentUser.Value;
				}
			}
			catch (Exception ex)
			{
				// A failed load is logged and swallowed, leaving the dictionary unchanged, so
				// reads fall back to the default.
				Log.Error("Audio", $"{ex.GetType().Name} in {nameof(FeedFmToggleSettingService)}.{nameof(GetFeedFmEnabledForCurrentUser)}: ", ex);
			}
		}
	}
}
