/*
 * Declares a callback for web view setup that is told whether internet is available.
 */
namespace Wolf.Core.Interfaces
{
	public interface INeedsWebViewSetup
	{
		void WhenNeedsWebViewSetup(bool hasInternet);
	}
}
