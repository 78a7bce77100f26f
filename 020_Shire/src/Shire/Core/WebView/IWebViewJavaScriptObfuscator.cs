/*
 * Turns a JSON string into the text that is written to logs.
 */
namespace Shire.Core.WebView
{
    public interface IWebViewJavaScriptObfuscator
    {
        string PrepareJavaScriptForLogging(string json);
    }
}
