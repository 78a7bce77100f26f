/*
 * Holds the two platform identifier strings as constants.
 */
namespace Shire.Core.Util.Auth0
{
	public sealed class Auth0LoginPlatform
	{
		#region Static

		public const string Android = "android";
		public const string iOS = "ios";

		#endregion
	}
}
