/*
 * Builds a flat JSON object from key/value pairs kept in the order they were added. Each value
 * becomes its JSON text when it is added, and ToString joins them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Shire.Core.Util
{
    public class JsonBuilder
    {
        private readonly IList<System.Tuple<string, object>> elements = new List<System.Tuple<string, object>>();

        public void AddString(string key, string value) => AddElement(key, string.Format("\"{0}\"", value));
        public void AddInt(string key, int value) => AddElement(key, value);
        public void AddDouble(string key, double value) => AddElement(key, value);
        /// <summary>
        /// bool.ToString gives True or False, so it is lowered to the JSON literals.
        /// </summary>
        public void AddBool(string key, bool value) => AddElement(key, value.ToString().ToLower());

        private void AddElement(string key, object value) => elements.Add(new System.Tuple<string, object>(key, value));

        public override string ToString()
        {
            // With the invariant culture, a double such as 1.5 is written with a dot under any
            // current culture.
            var elementStrings = elements.Select(pair => string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"{0}\":{1}", pair.Item1, pair.Item2));
            // Doubled braces print literal braces, giving for example {"a":1,"b":true}.
            return string.Format("{{{0}}}", string.Join(",", elementStrings));
        }
    }
}
