/*
 * Holds the Google web client identifier as a mutable static string.
 */
namespace Shire.Core.Util.Google
{
    public static class GoogleClientId
    {
        public static string WebClientId = "YOUR_GOOGLE_WEB_CLIENT_ID.apps.googleusercontent.com";
    }
}
