/*
 * Turns the nested Country enum into a two-letter code or a display name through one shared static
 * dictionary; both extension methods read the same tuple and return null when the lookup gives no
 * tuple.
 */
using System;
using System.Collections.Generic;
using fenreVio.Collections;

namespace Shire.Core.Api.CyberSource
{
    public static class CountryExtensions
    {
        /// <summary>
        /// Item1 holds the code and Item2 the display name, so UnitedStates gives "US" and "United
        /// States".
        /// </summary>
        private static readonly Dictionary<Country, Tuple<string, string>> CountryMap =
            new Dictionary<Country, Tuple<string, string>>
            {
                {Country.UnitedStates, new Tuple<string, string>("US", "United States")}
            };

        public static string GetCountryCode(this Country country)
        {
            var tuple = CountryMap.GetValueSafely(country, null);
            return tuple != null ? tuple.Item1 : null;
        }

        public static string GetCountryName(this Country country)
        {
            var tuple = CountryMap.GetValueSafely(country, null);
            return tuple != null ? tuple.Item2 : null;
        }

        public enum Country
        {
            UnitedStates
        }
    }
}
