/*
 * Opens a path sent by the webview through the app-linking service. Paths that do not start with
 * "http" are turned into absolute links under the fixed links host. Unknown behavior names are
 * only logged, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Shire.Core.Services;
using fenreVio.Api;
using fenreVio.Logger;

namespace Wolf.Core.Services.WebView
{
	public class NavigateToPathBehaviorProvider : BaseWebViewBehaviorProvider
	{
		public const string LogTag = "NavigateToPathBehaviorProvider";

		public const string NativeMethodNavigateToPath = "NavigateToPath";

		public const string NavigateToPathPathArgumentString = "path";

		private readonly IAppLinking appLinking;

		public NavigateToPathBehaviorProvider(IAppLinking appLinking) : base()
		{
			this.appLinking = appLinking;
		}

		public override string BehaviorName => NativeMethodNavigateToPath;

		public override Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context)
		{
			if (behaviorName == NativeMethodNavigateToPath)
			{
				NavigateToPath(context, parameters);
			}
			else
			{
				Log.Info(LogTag, "Unsupported behavior: " + behaviorName);
			}

			return Task.CompletedTask;
		}

		private void NavigateToPath(IBehaviorContext context, IDictionary<string, string> parameters)
		{
			// The indexer throws KeyNotFoundException when "path" is absent, and a null path would
			// fail at StartsWith.
			string path = parameters[NavigateToPathPathArgumentString];

			if (!path.StartsWith("http"))
			{
				StringBuilder stringBuilder = new StringBuilder("https://links.example");

				if (!path.StartsWith("/"))
				{
					stringBuilder.Append("/");
				}

				stringBuilder.Append(path);
				path = stringBuilder.ToString();
			}

			appLinking.HandleExternalLinkRequest(path);
		}
	}
}
