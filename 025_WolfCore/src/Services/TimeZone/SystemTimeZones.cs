/*
 * Supplies a fixed, read-only table of selectable time zones keyed by zone ID. Each entry pairs a
 * TimeZoneTypes member with a localized display name from AppStrings, the same ID string as its
 * key, and a whole-hour UTC offset. The table is built once during type initialization, so the
 * AppStrings values are read at that moment and never again. Lookups go by key; entries are not
 * listed in offset order, so callers needing a sorted list must sort it themselves.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.TimeZone
{
    /// <summary>
    /// Class to map TimeZoneTypes to readable and useable details including UTC Offset
    /// </summary>
    public static class SystemTimeZones
    {
        /// <summary>
        /// Hands out the read-only wrapper, so callers can look up and enumerate entries but cannot
        /// add, remove or replace them.
        /// </summary>
        public static ReadOnlyDictionary<string, AvailableTimeZone> TimeZones
        {
            get => _timeZones;
        }

        #region Types

        /// <summary>
        /// Only this wrapper references the inner dictionary, so the table cannot change after
        /// initialization. A duplicate key would throw while the type initializes, breaking every
        /// use of the class. Offsets are integers, e.g. -5 for US/Eastern and 1 for Europe/Paris,
        /// so a zone with a half-hour offset cannot be expressed.
        /// </summary>
        private static ReadOnlyDictionary<string, AvailableTimeZone> _timeZones = new ReadOnlyDictionary<string, AvailableTimeZone>(

            new Dictionary<string, AvailableTimeZone>
            {
                {"US/Hawaii", new AvailableTimeZone (TimeZoneTypes.HawaiiStandard, AppStrings.HawaiiStandard, "US/Hawaii", -10) },
                {"US/Alaska", new AvailableTimeZone (TimeZoneTypes.AlaskaStandard, AppStrings.AlaskaStandard, "US/Alaska", -9) },
                {"US/Pacific", new AvailableTimeZone (TimeZoneTypes.PacificStandard, AppStrings.PacificStandard, "US/Pacific", -8) },
                {"US/Mountain", new AvailableTimeZone (TimeZoneTypes.MountainStandard, AppStrings.MountainStandard, "US/Mountain", -7) },
                {"US/Central", new AvailableTimeZone (TimeZoneTypes.CentralStandard, AppStrings.CentralStandard, "US/Central", -6) },
                {"US/Eastern", new AvailableTimeZone (TimeZoneTypes.EasternStandard, AppStrings.EasternStandard, "US/Eastern", -5) },

                {"America/Puerto_Rico", new AvailableTimeZone (TimeZoneTypes.PuertoRico, AppStrings.PuertoRico, "America/Puerto_Rico", -4) },
                {"Brazil/East", new AvailableTimeZone (TimeZoneTypes.BrazilEastern, AppStrings.BrazilEastern, "Brazil/East", -3) },
                {"Africa/Lubumbashi", new AvailableTimeZone (TimeZoneTypes.CentralAfrican, AppStrings.CentralAfrican, "Africa/Lubumbashi", 2) },
                {"Greenwich", new AvailableTimeZone (TimeZoneTypes.GreenwichMean, AppStrings.GreenwichMean, "Greenwich", 0) },
                {"Europe/Paris", new AvailableTimeZone (TimeZoneTypes.EuropeanCentral, AppStrings.EuropeanCentral, "Europe/Paris", 1) },
                {"Europe/Helsinki", new AvailableTimeZone (TimeZoneTypes.EasternEuropean, AppStrings.EasternEuropean, "Europe/Helsinki", 2) },
                {"Asia/Yerevan", new AvailableTimeZone (TimeZoneTypes.NearEast, AppStrings.NearEast, "Asia/Yerevan", 3) },
                {"Asia/Karachi", new AvailableTimeZone (TimeZoneTypes.PakistanLahore, AppStrings.PakistanLahore, "Asia/Karachi", 5) },
                {"Asia/Omsk", new AvailableTimeZone (TimeZoneTypes.BangladeshStandard, AppStrings.BangladeshStandard, "Asia/Omsk", 6) },
                {"Asia/Hanoi", new AvailableTimeZone (TimeZoneTypes.VietnamStandard, AppStrings.VietnamStandard, "Asia/Hanoi", 7) },
                {"Asia/Taipei", new AvailableTimeZone (TimeZoneTypes.ChinaTaiwan, AppStrings.ChinaTaiwan, "Asia/Taipei", 8) },
                {"Asia/Tokyo", new AvailableTimeZone (TimeZoneTypes.JapanStandard, AppStrings.JapanStandard, "Asia/Tokyo", 9) },
                {"Australia/Tasmania", new AvailableTimeZone (TimeZoneTypes.AustraliaEastern, AppStrings.AustraliaEastern, "Australia/Tasmania", 10) },
                {"Pacific/Bougainville", new AvailableTimeZone (TimeZoneTypes.SolomonStandard, AppStrings.SolomonStandard, "Pacific/Bougainville", 11) },
                {"Pacific/Auckland", new AvailableTimeZone (TimeZoneTypes.NewZealandStandard, AppStrings.NewZealandStandard, "Pacific/Auckland", 12) },
                {"Pacific/Midway", new AvailableTimeZone (TimeZoneTypes.MidwayIsland, AppStrings.MidwayIsland, "Pacific/Midway", -11) }
            });

        #endregion
    }
}
