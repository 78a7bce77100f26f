/*
 * A Json.NET contract resolver that rewrites property names as lowercase words joined by a
 * separator. The constructor is protected, so a subclass has to choose the separator.
 */
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Text;

namespace Shire.Core.Api
{
    public class DeliminatorSeparatedPropertyNamesContractResolver : DefaultContractResolver
    {
        private readonly string Separator;

        protected DeliminatorSeparatedPropertyNamesContractResolver(char separator)
        {
            Separator = separator.ToString();
        }

        protected override string ResolvePropertyName(string propertyName)
        {
            var parts = new List<string>();
            var currPart = new StringBuilder();

            foreach (var c in propertyName)
            {
                // A capital starts a new word only once some text has been collected. With '_',
                // "ReceiptData" becomes "receipt_data". A run of capitals splits at every letter,
                // so "URLPath" becomes "u_r_l_path".
                if (char.IsUpper(c) && currPart.Length > 0)
                {
                    parts.Add(currPart.ToString());
                    currPart.Clear();
                }
                currPart.Append(char.ToLower(c));
            }

            // Flushes the last word, which has no following capital to trigger the split. An empty
            // name returns an empty string.
            if (currPart.Length > 0)
            {
                parts.Add(currPart.ToString());
            }

            return string.Join(Separator, parts.ToArray());
        }
    }
}
