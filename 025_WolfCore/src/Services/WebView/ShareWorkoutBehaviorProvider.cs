/*
 * Handles the web page's request to share a workout. RunBehavior requires a provider parameter and
 * falls back to a default URL and post text when those are absent. It then either opens the
 * platform share menu or, on built-in devices, parses the provider and shares through the sharing
 * service. After a provider share, the outcome is sent back to the page through a bridge call.
 * Every failure is logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Share;
using fenreVio.Logger;
using Wolf.Core.Resources;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.Sharing;
using Wolf.Core.Source.Services;
using Wolf.Core.ViewModels;

namespace Wolf.Core.Services.WebView
{
	public class ShareWorkoutBehaviorProvider : BaseWebViewBehaviorProvider, IShareWorkoutBehaviorProvider
	{
		public const string NativeMethodShareWorkout  = "ShareWorkout";
		public const string ShareTextKey = "posttext";
		public const string ShareUrlKey = "url";
		public const string ShareDefaultUrl = "https://www.fitness.example";
		public const string ShareDefaultText = "I did a workout!";
		public const string ShareProviderKey = "provider";
		public const string ShareResultKey = "result";
		public const string ShareResultMethod = "SocialShareReturnedResult";
		public const string LogTag = nameof(ShareWorkoutBehaviorProvider);

		private readonly IDeviceInformation deviceInformation;
		private readonly INativeShareService nativeShareService;
		private readonly IConnectivity connectivity;
		private readonly IWolfSharingService wolfSharingService;

		public ShareWorkoutBehaviorProvider(
			IDeviceInformation deviceInformation,
			INativeShareService nativeShareService,
			IConnectivity connectivity,
			IWolfSharingService wolfSharingService)
		{
			this.deviceInformation = deviceInformation;
			this.nativeShareService = nativeShareService;
			this.connectivity = connectivity;
			this.wolfSharingService = wolfSharingService;
		}

		public override string BehaviorName => NativeMethodShareWorkout;

		public override async Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
		{
			try
			{
				// The provider key is required even on the native share-menu path, which never
				// reads it.
				if(parameters.ContainsKey(ShareProviderKey))
				{
					string url = parameters.ContainsKey(ShareUrlKey) ? parameters[ShareUrlKey] : ShareDefaultUrl;
					string postText = parameters.ContainsKey(ShareTextKey) ? parameters[ShareTextKey] : ShareDefaultText;

					// Only built-in devices parse the provider, so elsewhere an unrecognized
					// provider name passes unchecked.
					if(!deviceInformation.IsBuiltIn)
					{
						await nativeShareService.ShareViaNativeShareMenu(postText, url);
						return;
					}

					// Parsing ignores case, so any casing of an enum member name is accepted. An
					// unknown name throws and is caught by the handler below.
					var shareProvider = (SocialShareProvider)Enum.Parse(typeof(SocialShareProvider), parameters[ShareProviderKey], true);
					await ShareViaProvider(shareProvider, postText, url, context);
				}
				else
				{
					// Caught at once by the handler below, so the caller sees only a log entry.
					throw new ArgumentException($"The \"{ShareProviderKey}\" key is missing from the logViewShareWorkout call");
				}
			}
			catch(Exception ex)
			{
				Log.Error(LogTag, ex.Message);
			}
		}

		private async Task ShareViaProvider(SocialShareProvider type, string postText, string url, IBehaviorContext context)
		{
			// A null connectivity service compares as null, not false, so the share goes ahead
			// with no connection check.
			if(connectivity?.IsConnected == false)
			{
				context.ShowSimpleConfirmationDialog(
					AppStrings.error.ToUpper(),
					AppStrings.wifi_not_found,
					null,
					string.Empty,
					AppStrings.ok.ToUpper());

				return;
			}

			try
			{
				Log.Trace(LogTag, $"Sharing url {url} on {type}");
				var shareResult = await wolfSharingService.ShareWorkout(type, postText, url);

				// Both values reach the page lower-cased; for example, a provider member named Abc
				// is sent as abc.
				var parameters = new Dictionary<string, string>
				{
					{ ShareResultKey, $"{shareResult}".ToLowerInvariant() },
					{ ShareProviderKey, $"{type}".ToLowerInvariant() }
				};
				context.CallBridge(ShareResultMethod, parameters);
				Log.Trace(LogTag, $"Share result: {shareResult}");
			}
			catch(Exception ex)
			{
				Log.Error(LogTag, $"Share ${type} error", ex);
			}
		}
	}
}
