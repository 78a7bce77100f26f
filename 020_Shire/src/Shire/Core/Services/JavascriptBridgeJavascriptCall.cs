/*
 * Read-only pair of a JavaScript string and a log message, both set once in the constructor.
 */
namespace Shire.Core.Services
{
    public class JavascriptBridgeJavascriptCall
    {
        public string Javascript { get; }
        public string LogMessage { get; }

        public JavascriptBridgeJavascriptCall(string javascript, string logMessage)
        {
            Javascript = javascript;
            LogMessage = logMessage;
        }
    }
}
