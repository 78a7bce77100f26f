/*
 * Fetches app, brainboard and Android system update manifests from the API service. Each method
 * has a primary call keyed by the console's update-info GUID and a fallback call keyed by software
 * number or OS incremental. When the primary call throws, the method retries with the fallback
 * call. Exceptions thrown by that retry reach the caller. The GUID is captured as a string once,
 * at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.BuiltIn;

namespace Shire.Core.BuiltIn.UpdateCheck
{
	public class OnlineUpdateManifestSource : IUpdateManifestSource
	{
		private readonly IFenrevioApiService apiService;

		private readonly string osIncremental;

		private readonly int softwareNumber;

		private readonly IConsoleUpdateInfo consoleUpdateInfo;

		private readonly string guidString;

		/// <summary>
		/// Chooses the service label that appears in the log messages.
		/// </summary>
		private Func<bool, string> apiString = (bool isFallback) => (!isFallback) ? "wolf-updates" : "public api";

		public OnlineUpdateManifestSource(IFenrevioApiService apiService, IConsoleUpdateInfo consoleUpdateInfo, string osIncremental, int softwareNumber)
		{
			this.apiService = apiService;
			this.osIncremental = osIncremental;
			this.softwareNumber = softwareNumber;
			this.consoleUpdateInfo = consoleUpdateInfo;
			// UpdateInfo is read once here, so later changes to it do not reach these requests.
			guidString = consoleUpdateInfo.UpdateInfo.Guid.ToString();
		}

		public async Task<ConsoleAppsUpdates> GetConsoleAppsManifest(bool useFallback = false)
		{
			Log.Info("OnlineUpdateCheck", "Checking " + apiString(useFallback) + " service for available App Updates using LD User: " + guidString);
			// On success, SoftwareNumbers and Info are set even when no info came back, so the
			// caller gets an object whose Info may be null.
			ConsoleAppsUpdates result = new ConsoleAppsUpdates();
			try
			{
				ConsoleAppsUpdates.InfoContainer info = null;
				if (useFallback)
				{
					ConsoleAppsUpdates? consoleAppsUpdates = await ConsoleAppsUpdates.Get(apiService, softwareNumber);
					info = consoleAppsUpdates?.Info;
				}
				else
				{
					info = await ConsoleAppsUpdates.DetermineAppUpdate(apiService, guidString);
				}
				// Each null step in this chain skips the logging instead of throwing.
				info?.Apps?.Updates?.DoForEach(delegate(ConsoleAppsUpdates.AppUpdate x)
				{
					Log.Trace("OnlineUpdateCheck", "App update found: " + x.Fqn + ", version: " + x.Version);
				});
				result.SoftwareNumbers = new List<int> { softwareNumber };
				result.Info = info;
			}
			catch (Exception ex)
			{
				// This also catches failures on the fallback path when useFallback is true, and
				// then calls Get a second time. The result is replaced by whatever Get returns,
				// without SoftwareNumbers being filled in.
				Log.Trace("OnlineUpdateCheck", $"Failed to get Console Apps updates using wolf-updates service and LD:  Exception: {ex.GetBaseException()}");
				Log.Info("OnlineUpdateCheck", $"Checking fenrevio api for available App Updates online on {apiService.Environment.Name} server from SWN: {softwareNumber}");
				ConsoleAppsUpdates? consoleAppsUpdates = await ConsoleAppsUpdates.Get(apiService, softwareNumber);
				result = consoleAppsUpdates;
			}
			return result;
		}

		public async Task<BrainboardUpdate?> GetBrainboardManifest(bool useFallback = false)
		{
			Log.Info("OnlineUpdateCheck", "Checking " + apiString(useFallback) + " service for available Brainboard update using LD User: " + guidString);
			BrainboardUpdate bbUpdate;
			try
			{
				// When not in fallback mode, the GUID-based lookup also receives the software
				// number.
				bbUpdate = ((!useFallback) ? (await BrainboardUpdate.DetermineBrainboardUpdate(apiService, guidString, softwareNumber)) : (await BrainboardUpdate.Get(apiService, softwareNumber)));
			}
			catch (Exception ex)
			{
				Log.Trace("OnlineUpdateCheck", $"Failed to get BB update using wolf-updates service and LD:  Exception: {ex.GetBaseException()}");
				Log.Info("OnlineUpdateCheck", $"Checking fenreVio API for available BB updates on {apiService.Environment.Name} server using SWN: {softwareNumber}");
				bbUpdate = await BrainboardUpdate.Get(apiService, softwareNumber);
			}
			// A manifest is returned only if its SoftwareNumbers list passes the check against
			// this console's software number; otherwise the caller gets null.
			return (BuiltInUtil.IsValidSoftwareNumberInList(bbUpdate?.SoftwareNumbers, softwareNumber) ? bbUpdate : null);
		}

		public async Task<AndroidFirmwareUpdate?> GetSystemFirmwareManifest(bool useFallback = false)
		{
			Log.Info("OnlineUpdateCheck", "Checking " + apiString(useFallback) + " service for Android System update using LD User: " + guidString);
			try
			{
				if (useFallback)
				{
					return await AndroidFirmwareUpdate.Get(apiService, osIncremental);
				}
				return await AndroidFirmwareUpdate.DetermineAndroidUpdate(apiService, guidString, osIncremental);
			}
			catch (Exception ex)
			{
				Log.Trace("OnlineUpdateCheck", $"Failed to get System update using wolf-updates service and LD.  Exception: {ex.GetBaseException()}");
				Log.Info("OnlineUpdateCheck", "Checking fenreVio API for available system update online");
				// The fallback takes only the OS incremental, with no GUID.
				return await AndroidFirmwareUpdate.Get(apiService, osIncremental);
			}
		}
	}
}
