/*
 * Handles the webview's modal-closed call by reading two optional boolean flags from its
 * parameters. A true schedule flag marks feed data for reload in local settings. A true favorites
 * flag requests a favorites refresh. Control then passes to AfterRunBehavior, which subclasses
 * override to act on the context.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Source.Services.Webview;
using Wolf.Core.Services.Refreshing;

namespace Wolf.Core.Services.WebView
{
	public class CommonWorkoutModalClosedBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string NativeMethodModalClosed = "ModalClosed";
		public const string NativeParamScheduleHasChanged = "scheduleHasChanged";
		public const string NativeParamFavoritesHasChanged = "favoriteHasChanged";

		protected readonly ILocalSettings localSettings;
		protected readonly INeedsRefreshService needsRefreshService;
		protected readonly IWebviewSettings webviewSettings;

		public CommonWorkoutModalClosedBehaviorProvider(
			ILocalSettings localSettings,
			IWebviewSettings webviewSettings,
			INeedsRefreshService needsRefreshService)
			: base()
		{
			this.localSettings = localSettings;
			this.webviewSettings = webviewSettings;
			this.needsRefreshService = needsRefreshService;
		}

		public override string BehaviorName => NativeMethodModalClosed;


		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			// When the key is missing, TryGetValue sets the out value to null, and
			// bool.TryParse(null) yields false. When parameters is null, the call is skipped and
			// the empty string also parses to false. Only text such as "true" or "True" sets the
			// flag.
			string scheduledValue = string.Empty;
			parameters?.TryGetValue(NativeParamScheduleHasChanged, out scheduledValue);
			bool.TryParse(scheduledValue, out bool scheduledHasChanged);

			if (scheduledHasChanged)
			{
				localSettings.ReloadFeedData = true;
			}

			// The favorites flag is parsed the same way: missing, null or non-boolean text counts
			// as false.
			string favoritesValue = string.Empty;
			parameters?.TryGetValue(NativeParamFavoritesHasChanged, out favoritesValue);
			bool.TryParse(favoritesValue, out bool favoritesHasChanged);

			if (favoritesHasChanged)
			{
				needsRefreshService.RequestRefresh(RefreshCause.Favorites);
			}


			// The flags are applied before the subclass hook runs, so overrides see settings that
			// are already updated.
			return AfterRunBehavior(behaviorName, parameters, context);
		}

		/// <summary>
		/// The default hook does nothing, so the base provider only records the flags.
		/// </summary>
		public virtual Task AfterRunBehavior(string behaviorName, IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			return Task.CompletedTask;
		}
	}
}
