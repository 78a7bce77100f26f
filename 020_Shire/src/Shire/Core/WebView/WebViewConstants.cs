/*
 * Holds the string keys "keys" and "echo" as compile-time constants.
 */
namespace Shire.Core.WebView
{
    public static class WebViewConstants
    {
        public const string KeysKeyString = "keys";
        public const string EchoKeyString = "echo";
    }
}
