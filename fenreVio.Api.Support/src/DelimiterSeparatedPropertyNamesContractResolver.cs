/*
 * Json.NET contract resolver that turns PascalCase or camelCase property names into lowercase
 * words joined by a fixed separator. Derived classes choose the separator through the protected
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json.Serialization;

namespace fenreVio.Api.Support
{
   public class DelimiterSeparatedPropertyNamesContractResolver : DefaultContractResolver
   {
      private readonly string Separator;

      protected DelimiterSeparatedPropertyNamesContractResolver(
            char separator)
      {
         Separator = separator.ToString();
      }

      /// <summary>
      /// A new word starts at each uppercase letter unless the current word is empty, so "FooBar"
      /// becomes "foo" and "bar". Consecutive capitals split on every letter: "ID" gives "i" and
      /// "d".
      /// </summary>
      protected override string ResolvePropertyName(string propertyName)
      {
         var words = new List<string>();
         var word = new StringBuilder();
         foreach (var character in propertyName)
         {
            if (char.IsUpper(character) && (word.Length > 0))
            {
               words.Add(word.ToString());
               word.Clear();
            }

            word.Append(char.ToLower(character));
         }

         // Flushes the last word; an empty name yields an empty string.
         if (word.Length > 0)
         {
            words.Add(word.ToString());
         }

         return string.Join(Separator, words.ToArray());
      }
   }
}
