/*
 * Keeps a lowercased set of console type names read from one comma-separated feature flag and
 * answers whether a console type is in it. IsAllowed re-reads the flag on every call, then checks
 * the set under the same one-slot semaphore that guards the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Shire.Core.FitPro.Equipment.DataObjects;
using System.Threading;
using fenreVio.Logger;
using Acr;
using Pelrenia.Core;

namespace Shire.Core.Services
{
	public class AllowedConsoleTypes
	{
		private readonly IFeatureFlagManager flagManager;
		private readonly FeatureFlags featureFlag;

		/// <summary>
		/// HashSet containing all <see cref="Shire.Core.FitPro.Equipment.DataObjects.ConsoleType"/> that support the feature
		/// </summary>
		/// <value>The allowed console types.</value>
		private HashSet<string> allowedConsoleTypes;

		private readonly SemaphoreSlim consoleTypesLock = new SemaphoreSlim(1, 1);

		public AllowedConsoleTypes(IFeatureFlagManager flagManager, FeatureFlags featureFlag)
		{
			this.flagManager = flagManager;
			this.featureFlag = featureFlag;
		}

		public void InitializeAllowedConsoleTypes()
		{
			var deviceString = flagManager.GetString(featureFlag)?.ToLower();

			if (deviceString == null)
				return;

			// A null or empty flag leaves the previous set in place; if no set was ever built,
			// IsAllowed returns false.
			if (deviceString.IsEmpty())
				return;

			consoleTypesLock.Wait();

			try
			{
				allowedConsoleTypes = new HashSet<string>();
				var types = deviceString.Split(',');
				foreach (var type in types)
				{
					allowedConsoleTypes.Add(type.Trim());
				}

				Log.Info("Workout",
					$"WorkoutFeatureService:InitializeAllowedConsoleTypes: flag={featureFlag.GetLaunchDarklyKey()} allowedConsoleTypes=[{string.Join(",", allowedConsoleTypes)}]");
			}
			finally
			{
				consoleTypesLock.Release();
			}
		}

		public bool IsAllowed(ConsoleType? consoleType)
		{
			// The initializer releases the non-reentrant semaphore before returning, so it must
			// run before this Wait, not inside it.
			InitializeAllowedConsoleTypes();
			consoleTypesLock.Wait();
			try
			{
				// Compares the lowercased enum name, so flag entries must spell enum names, case
				// ignored; a null console type is never allowed.
				return consoleType.HasValue && allowedConsoleTypes?.Contains(consoleType.ToString().ToLower()) == true;
			}
			finally
			{
				consoleTypesLock.Release();
			}
		}
	}
}
