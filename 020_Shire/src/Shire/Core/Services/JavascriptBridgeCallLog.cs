/*
 * Builds and edits a log copy of a JavaScript bridge call. The parameters are rendered as
 * callJavaScript('{...}') text, and LogMessage can later be rewritten with values masked, replaced
 * or cut short. The Javascript property never changes after construction.
 */
using fenreVio.Logger;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Shire.Core.Services
{
    /// <summary>
    /// This class is responsible for logging any messages sent via callJavaScript().
    /// All logic relating to modifying or extracting sections from currently logged Javascript is contained in this class.
    /// The callJavaScript() function receives a JSON string built from the method name and its parameters.
    /// </summary>
    public class JavascriptBridgeCallLog
    {
        public string MethodName { get; }

        /// <summary>
        /// Make sure this Dictionary is parseable into Json.
        /// </summary>
        public IDictionary<string, string> JavascriptDict { get; }

        public string Javascript { get; }

        public string LogMessage { get; set; }

        /// <summary>
        /// Takes all four values as given, without generating the Javascript text or checking it
        /// against the dictionary.
        /// </summary>
        public JavascriptBridgeCallLog(string methodName, IDictionary<string, string> javascriptDict, string javascript, string logMessage)
        {
            MethodName = methodName;
            JavascriptDict = javascriptDict;
            Javascript = javascript;
            LogMessage = logMessage;
        }

        /// <summary>
        /// MethodName must be set before GenerateJavascriptString runs, because the generated text
        /// reads it. LogMessage is the generated text unless a separate message is supplied.
        /// </summary>
        public JavascriptBridgeCallLog(string methodName, IDictionary<string, string> parameters, string logMessage = null)
        {
            MethodName = methodName;
            JavascriptDict = parameters;
            Javascript = GenerateJavascriptString(parameters);
            LogMessage = logMessage ?? Javascript;
        }

        /// <summary>
        /// Copies references, so both instances share one dictionary, and a ReplaceLogKeyValue call
        /// on either one changes it for both.
        /// </summary>
        public JavascriptBridgeCallLog(JavascriptBridgeCallLog javascriptCallLog)
        {
            this.MethodName = javascriptCallLog.MethodName;
            this.JavascriptDict = javascriptCallLog.JavascriptDict;
            this.Javascript = javascriptCallLog.Javascript;
            this.LogMessage = javascriptCallLog.LogMessage;
        }

        /// <summary>
        /// This function assumes entries being passed in are all strings.
        /// No Json validation is done in this class.
        /// </summary>
        private string GenerateJavascriptString(IDictionary<string, string> parameters = null)
        {
            // Example: MethodName go with a = x'y gives callJavaScript('{"methodName" : "go", "a"
            // : "x\'y"}'). Keys are written unchanged, entries follow the dictionary's enumeration
            // order, and a null value is written as an empty string.
            StringBuilder sb = new StringBuilder();
            sb.Append("callJavaScript(");
            sb.Append("'{");
            sb.Append("\"methodName\" : \"" + MethodName + "\"");

            if (parameters != null)
            {
                foreach (var key in parameters.Keys)
                {
                    string value = parameters[key];

                    if (!string.IsNullOrEmpty(value))
                    {
                        // Backslashes are replaced first so that the backslashes added for quotes
                        // below are not doubled again. Each backslash becomes four, each single
                        // quote gets one backslash, and each double quote gets two.
                        value = value.Replace("\\", "\\\\\\\\");
                        value = value.Replace("'", "\\'");
                        value = value.Replace("\"", "\\\\\"");
                    }

                    sb.Append(", ");
                    sb.Append("\"" + key + "\" : \"" + value + "\"");
                }
            }

            sb.Append("}'");
            sb.Append(")");
            
            return sb.ToString();
        }

        /// <summary>
        /// Make sure the Keys being passed here are contained in the original parameterDict.
        /// </summary>
        public void ReplaceLogKeyValue(IDictionary<string, string> newParameters)
        {
            Log.Trace("WebView", "Replacing key/values in log.");

            try
            {
                // The exception is thrown and caught within this method, so a null dictionary or
                // argument only logs at debug level and leaves LogMessage unchanged.
                if (JavascriptDict == null || newParameters == null)
                {
                    throw new ArgumentNullException($"this.JavascriptDict: {JavascriptDict}, newParameters: {newParameters}");
                }

                // Only keys already present are overwritten and other keys are ignored. The change
                // goes into JavascriptDict itself, and only LogMessage is regenerated from it.
                foreach (var key in newParameters.Keys.Where(key => JavascriptDict.ContainsKey(key)))
                {
                    JavascriptDict[key] = newParameters[key];
                }

                LogMessage = GenerateJavascriptString(JavascriptDict);
            }
            catch (NullReferenceException)
            {
                Log.Debug("WebView", "Null reference caught when replacing key values in log.");
            }
            catch (ArgumentNullException)
            {
                Log.Debug("WebView", "Javascript could not be converted to Dictionary<string, string>");
            }
        }

        public void RemoveLogKeyValue(ICollection<string> removedKeys)
        {
            Log.Trace("WebView", "Removing unwanted values from log.");
            // Each key is mapped to the text Removed; duplicate keys make ToDictionary throw
            // before anything is replaced.
            var removedDict = removedKeys.ToDictionary(key => key, key => "Removed");
            ReplaceLogKeyValue(removedDict);
        }

        public void RemoveLogKeyValue(IDictionary<string, string> removedParameters)
        {
            RemoveLogKeyValue(removedParameters.Keys);
        }

        public void RemoveLogKeyValue(string removedKey)
        {
            RemoveLogKeyValue(new List<string>(){removedKey});
        }

        public void ShortenLog(int maxSize = 500)
        {
            LogMessage = ShortenLog(LogMessage, maxSize);
        }

        private static string ShortenLog(string log, int maxSize = 500)
        {
            Log.Trace("WebView", "Trimming log string.");

            // Cuts the string to maxSize characters and appends an ellipsis, so "abcdefgh" with
            // maxSize 5 becomes "abcde..."; a string of exactly maxSize is kept as it is.
            if (log.Length > maxSize)
            {
                return log.Remove(maxSize) + "...";
            }

            return log;
        }

        public void AddLogAndShortenKeyValues(IDictionary<string, string> logDict, int maxSize = 500, IList<string> whiteList = null)
        {
            Dictionary<string, string> shortenedLogDict = new Dictionary<string, string>();
            foreach (var key in logDict.Keys)
            {
                var value = logDict[key];
                // Whitelisted keys and null values are kept whole. The shortened copy only feeds
                // LogMessage, and JavascriptDict stays untouched.
                if (value != null && (whiteList == null || !whiteList.Contains(key)))
                {
                    value = ShortenLog(value, maxSize);
                }
                shortenedLogDict.Add(key, value);
            }

            LogMessage = GenerateJavascriptString(shortenedLogDict);
        }
    }
}
