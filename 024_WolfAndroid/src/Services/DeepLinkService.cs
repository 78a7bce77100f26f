/*
 * Resolves incoming deep links, given as a URI or an intent, on a background task once the app
 * reports it is ready for links. Firebase Dynamic Links is asked first, and its success result
 * goes to a private listener. The listener forwards a Firebase link to the app linking service.
 * Otherwise it falls back to resolving the original URI through a Branch service taken from the
 * MvvmCross container.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Gms.Tasks;
using Android.Net;
using Android.Runtime;
using Firebase.DynamicLinks;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Android.Services;
using Object = Java.Lang.Object;
using Task = System.Threading.Tasks.Task;

namespace Wolf.Android.Services
{
	public static class DeepLinkService
	{
		private const string LogTag = "DeepLinkService";

		public static void TryHandlingDeepLink(Uri linkUri)
		{
			// Runs off the caller's thread so the wait for app readiness never blocks it; only
			// Java IllegalStateException is caught and logged.
			Task.Run
			(
				async () =>
				{
					try
					{
						await AppLinkingService.Instance.WaitForApplicationReadyForLink();
						// The listener keeps the original URI so the Branch fallback can resolve
						// it when Firebase returns no link data.
						FirebaseDynamicLinks.Instance.GetDynamicLink(linkUri).AddOnSuccessListener(new LinkListener(linkUri));
					}
					catch (Java.Lang.IllegalStateException e)
					{
						Log.Error(LogTag, "Error trying to handle deep link from url", e);
					}
				}
			);
		}

		public static void TryHandlingDeepLink(Intent intent)
		{
			Task.Run
			(
				async () =>
				{
					try
					{
						await AppLinkingService.Instance.WaitForApplicationReadyForLink();
						FirebaseDynamicLinks.Instance.GetDynamicLink(intent).AddOnSuccessListener(new LinkListener(intent));
					}
					catch (Java.Lang.IllegalStateException e)
					{
						Log.Error(LogTag, "Error trying to handle deep link from intent", e);
					}
				}
			);
		}

		private class LinkListener : Object, IOnSuccessListener, IOnFailureListener
		{
			private const string LogTag = "DeepLinkListener";
			private readonly Uri linkUri;

			public LinkListener(Intent intent)
			{
				// A null DataString becomes an empty string so Uri.Parse still receives a value.
				linkUri = Uri.Parse(intent.DataString ?? string.Empty);
			}

			public LinkListener(Uri linkUri)
			{
				this.linkUri = linkUri;
			}

			public void OnSuccess(Object result)
			{
				if (result.JavaCast<PendingDynamicLinkData>() is { } data)
				{
					Log.Trace(LogTag, $"Firebase deep link navigation received: {data.Link}");
					AppLinkingService.Instance.HandleExternalLinkRequest(data.Link.ToString());
				}
				else if (Mvx.TryResolve(out Shire.Core.Services.IBranchService branchService))
				{
					if (Mvx.TryResolve(out Shire.Core.Services.IBranchConfigService branchConfigService))
					{
						Task.Run
						(
							async () =>
							{
								if (await branchService.ResolveBranchLink(linkUri?.ToString(), branchConfigService.GetApiKey(), "Android") is { } branchDeepLink)
								{
									Log.Trace(LogTag, $"Branch deep link navigation received: {branchDeepLink}");
									AppLinkingService.Instance.HandleExternalLinkRequest(branchDeepLink);
								}
							}
						);
					}
				}
				else
				{
					Log.Error(LogTag, "Could not resolve IBranchService");
				}
			}

			public void OnFailure(Java.Lang.Exception e)
			{
				Log.Error(LogTag, "Failed to get dynamic link", e);
			}
		}
	}
}
