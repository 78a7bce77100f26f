/*
 * String helpers for UTF-8 Base64 encoding and for XOR-ing each character with an integer key.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace fenreVio.Api.Support
{
   public static class StringExtensions
   {
      public static string Base64Encoding(this string plainText)
      {
         var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
         return Convert.ToBase64String(plainTextBytes);
      }

      /// <summary>
      /// XOR is its own inverse, so applying the same key twice restores the input.
      /// </summary>
      public static string TransformString(this string encoded, int key)
      {
         var data = encoded.ToCharArray();

         for (var index = 0; index < data.Length; index++)
         {
            data[index] = (char)(data[index] ^ key);
         }

         return new string(data);
      }

      /// <summary>
      /// Each element is XORed with its 1-based position, so the first uses key 1 and the second
      /// key 2. The results are then concatenated with no separator.
      /// </summary>
      public static string TransformString(this string[] keys)
      {
         var shifting = new List<string>();
         foreach (var item in keys)
         {
            shifting.Add(TransformString(item, shifting.Count + 1));
         }

         return string.Join("", shifting);
      }
   }
}
