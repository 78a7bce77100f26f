/*
 * The kinds of software an update covers, and the release pools an update can come from.
 */
namespace Shire.Core.BuiltIn.UpdateCheck
{
	public enum UpdateType
	{
        Eru,
        Launcher,
        Standalone,
        Brainboard,
        System,
        Webview,
	};

	public enum UpdatePool
	{
		Production,
		Beta,
        Alpha
	}
}
