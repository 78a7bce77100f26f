/*
 * Produces a random Color. By default it turns random bytes into an 8-digit RRGGBBAA hex key,
 * appending alpha FF when opaque, and resolves that key through HexColorCache so equal keys share
 * one cached value. Otherwise it draws each channel directly from the generator.
 */
using System;
using System.Drawing;

namespace Shire.Core.Util
{
    public static class ColorUtils
    {
        private static readonly Random SeedSource = new Random();

        private static int NextSeed()
        {
            // The lock serializes draws from the shared seed generator, so each per-call Random
            // created above gets its own seed.
            lock (SeedSource)
                return SeedSource.Next();
        }

        public static Color MakeRandomColor(bool opaque = true, bool cache = true, Random rng = null)
        {
            if (rng == null)
                rng = new Random(NextSeed());
            if (cache)
            {
                var keyBytes = new byte[opaque ? 3 : 4];
                rng.NextBytes(keyBytes);
                var hexString = BitConverter.ToString(keyBytes).Replace("-", string.Empty);
                if (hexString.Length == 6)
                    hexString += "FF";
                return HexColorCache.Get(hexString);
            }
            return Color.FromArgb(
                opaque ? 255 : rng.Next(256),
                rng.Next(256),
                rng.Next(256),
                rng.Next(256)
            );
        }
    }
}
