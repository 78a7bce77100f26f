/*
 * Produces a copy of a JSON message for logging, optionally wrapped in callJavaScript('...'), with
 * the values of listed keys replaced by a placeholder. For example,
 * callJavaScript('{"token":"abc","page":1}') becomes callJavaScript('{"token":"we dont want this
 * logged","page":1}'). Any failure, such as null input or text that is not a JSON object, is
 * logged, and the fixed fallback text is returned instead of the input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using fenreVio.Logger;
using Newtonsoft.Json;

namespace Shire.Core.WebView
{
    public class WebViewJavaScriptObfuscator : IWebViewJavaScriptObfuscator
    {
        public const string CouldNotObfuscate = "We had trouble obfuscating some JavaScript, for security reasons were showing this instead of the real JavaScript.";

        public const string HideThis = "we dont want this logged";

        private const string CallJavaScriptPrefix = "callJavaScript('";

        private const string CallJavaScriptSuffix = "')";

        /// <summary>
        /// Matching is case-sensitive and covers only top-level keys, so values inside nested
        /// objects are left as they are.
        /// </summary>
        private readonly IReadOnlyList<string> SensitiveKeys = new List<string>
        {
            "clientId",
            "clientSecret",
            "bearerToken",
            "token",
        };

        public string PrepareJavaScriptForLogging(string json)
        {
            try
            {
                string jsonProcessed = json;
                bool hasCallJavaScript = jsonProcessed.Contains(CallJavaScriptPrefix);
                // Replace removes every occurrence, including any "')" inside a value, not only
                // the outer wrapper.
                jsonProcessed = jsonProcessed.Replace(CallJavaScriptPrefix, string.Empty);
                jsonProcessed = jsonProcessed.Replace(CallJavaScriptSuffix, string.Empty);

                // JSON text "null" yields a null dictionary, and the loop below then throws into
                // the catch.
                var dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonProcessed);

                // ToList copies the keys first, because assigning to the dictionary while
                // enumerating Keys would throw.
                foreach (var key in dictionary.Keys.ToList())
                {
                    if (SensitiveKeys.Contains(key))
                    {
                        dictionary[key] = HideThis;
                    }
                }

                jsonProcessed = JsonConvert.SerializeObject(dictionary);

                if (hasCallJavaScript)
                {
                    var sbFinalJson = new StringBuilder();
                    sbFinalJson.Append(CallJavaScriptPrefix);
                    sbFinalJson.Append(jsonProcessed);
                    sbFinalJson.Append(CallJavaScriptSuffix);
                    jsonProcessed = sbFinalJson.ToString();
                }

                return jsonProcessed;
            }
            catch (Exception e)
            {
                Log.Error("WebView", nameof(WebViewJavaScriptObfuscator) + "." + nameof(PrepareJavaScriptForLogging), e);
            }

            return CouldNotObfuscate;
        }
    }
}
