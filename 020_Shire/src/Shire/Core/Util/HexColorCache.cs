/*
 * Turns hex color strings into Color values and memoizes them in one static dictionary keyed by
 * the normalized string. Get normalizes first, so "#ff0000", "FF0000" and "ff0000ff" share one
 * entry, and on a miss it parses the channels and stores the result. ClearCache and CacheSize act
 * on that same dictionary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;

namespace Shire.Core.Util
{
    public static class HexColorCache
    {
        private static readonly Dictionary<string, Color> Cache = new Dictionary<string, Color>();

        public static int CacheSize => Cache.Count;

        public static void ClearCache()
        {
            Cache.Clear();
        }

        public static Color Get(string hexString)
        {
            hexString = NormalizeHexString(hexString);

            if (Cache.ContainsKey(hexString))
                return Cache[hexString];

            // color was not cached, make a new one
            var newColor = GenerateFromHex(hexString);
            Cache.Add(hexString, newColor);
            return newColor;
        }

        private static Color GenerateFromHex(string hexString)
        {
            if (string.IsNullOrWhiteSpace(hexString))
                throw new ArgumentNullException(nameof(hexString));

            var rHex = hexString.Substring(0, 2);
            var gHex = hexString.Substring(2, 2);
            var bHex = hexString.Substring(4, 2);
            var aHex = hexString.Substring(6, 2);

            var r = Convert.ToByte(rHex, 16);
            var g = Convert.ToByte(gHex, 16);
            var b = Convert.ToByte(bHex, 16);
            var a = Convert.ToByte(aHex, 16);

            // The string is read as RRGGBBAA, but Color.FromArgb takes alpha first, hence the
            // reordering.
            return Color.FromArgb(a, r, g, b);
        }

        private static string NormalizeHexString(string hexString)
        {
            if (string.IsNullOrWhiteSpace(hexString))
                throw new ArgumentNullException(nameof(hexString));

            // Example: " #7f " becomes "7F" here, is tripled to "7F7F7F" below, then gets the "FF"
            // alpha, giving "7F7F7FFF".
            var normalizedHexString = hexString.Trim().ToUpper();
            if (normalizedHexString[0] == '#')
                normalizedHexString = normalizedHexString.Substring(1, normalizedHexString.Length - 1);

            if (normalizedHexString.Length == 2)
                normalizedHexString = $"{normalizedHexString}{normalizedHexString}{normalizedHexString}";

            if (normalizedHexString.Length == 6)
                normalizedHexString += "FF";

            // Anything that is not exactly eight hex digits after padding is rejected, e.g. a 3-
            // or 4-digit shorthand such as "F00", which is not expanded.
            if (Regex.IsMatch(normalizedHexString, "^([0123456789ABCDEF]{8})$") == false)
                throw new HexColorParsingException("Invalid color hex string.");

            return normalizedHexString;
        }
    }

    public class HexColorParsingException : Exception
    {
        public HexColorParsingException()
        {
        }

        public HexColorParsingException(string message)
            : base(message)
        {
        }
    }
}
