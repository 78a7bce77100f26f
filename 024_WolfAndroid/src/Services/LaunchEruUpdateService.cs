/*
 * Requests the Eru app launch on the main thread to update or recover a connected machine; it does
 * nothing when the launcher or dispatcher service is not registered.
 */
using Android.Content;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Services;
using Wolf.Core.Services;
using static Shire.Core.Services.LaunchableApp;

namespace Wolf.Android.Services
{
	public class LaunchEruUpdateService : ILaunchUpdate
	{
		public void RecoverMachine(int softwareNumber, string pairKey = null)
		{
			// Both arguments are ignored; recovery uses the same launch as an update.
			UpdateConnectedMachine();
		}

		public void UpdateConnectedMachine(bool a = false)
		{
			if (Mvx.TryResolve(out IAppLauncherService launcher)
				&& Mvx.TryResolve(out IMvxMainThreadDispatcher dispatch))
			{
				try
				{
					dispatch.RequestMainThreadAction
					(
						() => launcher.LaunchApp(Eru)
					);
				}
				catch (ActivityNotFoundException)
				{
					Log.Trace("Settings", "Could not find activity for Eru update launch");
				}
				catch (System.Exception e)
				{
					Log.Trace("Settings", $"Exception launching Eru update: {e}");
				}
			}
		}
	}
}
