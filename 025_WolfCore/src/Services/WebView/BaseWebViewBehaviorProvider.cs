/*
 * Common base for webview behavior providers, each of which is matched by a current name and an
 * optional legacy name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WebView
{
	public abstract class BaseWebViewBehaviorProvider : IWebViewBehaviorProvider
	{
		public abstract Task RunBehavior(
			string behaviorName,
			IDictionary<string, string> parameters,
			IBehaviorContext context);
		public abstract string BehaviorName { get; }
		public virtual string LegacyBehaviorName => BehaviorName;
		/// <summary>
		/// By default the legacy name equals BehaviorName, so only one name matches unless a
		/// subclass overrides it.
		/// </summary>
		public virtual bool SupportsBehavior(string name) => BehaviorName == name || LegacyBehaviorName == name;
	}
}
