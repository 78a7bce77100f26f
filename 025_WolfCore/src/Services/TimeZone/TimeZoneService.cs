/*
 * Holds a fixed catalog of 22 selectable time zones, keyed by zone name, with lookups by type, by
 * name, and for the current zone. It sets the device zone through an ISetTimeZone implementation
 * resolved on every call. When none is registered, setting fails with an exception whose type
 * depends on whether the device is built in. Lookups never change the catalog, and
 * GetFenrevioTimeZones returns a fresh list copy each time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.TimeZone
{
    public class TimeZoneService : ITimeZoneService
    {
        private readonly IDeviceInformation deviceInformation;

        /// <summary>
        /// Each key repeats the name passed as the third constructor argument, so string lookups
        /// use that name. The inner dictionary uses the default ordinal, case-sensitive comparer,
        /// and a duplicate key would throw when the service is constructed.
        /// </summary>
        private ReadOnlyDictionary<string, AvailableTimeZone> _timeZones = new ReadOnlyDictionary<string, AvailableTimeZone>(new Dictionary<string, AvailableTimeZone>
        {
            {"US/Hawaii", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.HawaiiStandard, AppStrings.HawaiiStandard, "US/Hawaii", -10)},
            {"US/Alaska", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.AlaskaStandard, AppStrings.AlaskaStandard, "US/Alaska", -9)},
            {"US/Pacific", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.PacificStandard, AppStrings.PacificStandard, "US/Pacific", -8)},
            {"US/Mountain", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.MountainStandard, AppStrings.MountainStandard, "US/Mountain", -7)},
            {"US/Central", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.CentralStandard, AppStrings.CentralStandard, "US/Central", -6)},
            {"US/Eastern", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.EasternStandard, AppStrings.EasternStandard, "US/Eastern", -5)},
            {"America/Puerto_Rico", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.PuertoRico, AppStrings.PuertoRico, "America/Puerto_Rico", -4)},
            {"Brazil/East", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.BrazilEastern, AppStrings.BrazilEastern, "Brazil/East", -3)},
            {"Africa/Lubumbashi", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.CentralAfrican, AppStrings.CentralAfrican, "Africa/Lubumbashi", 2)},
            {"Greenwich", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.GreenwichMean, AppStrings.GreenwichMean, "Greenwich", 0)},
            {"Europe/Paris", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.EuropeanCentral, AppStrings.EuropeanCentral, "Europe/Paris", 1)},
            {"Europe/Helsinki", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.EasternEuropean, AppStrings.EasternEuropean, "Europe/Helsinki", 2)},
            {"Asia/Yerevan", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.NearEast, AppStrings.NearEast, "Asia/Yerevan", 3)},
            {"Asia/Karachi", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.PakistanLahore, AppStrings.PakistanLahore, "Asia/Karachi", 5)},
            {"Asia/Omsk", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.BangladeshStandard, AppStrings.BangladeshStandard, "Asia/Omsk", 6)},
            {"Asia/Hanoi", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.VietnamStandard, AppStrings.VietnamStandard, "Asia/Hanoi", 7)},
            {"Asia/Taipei", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.ChinaTaiwan, AppStrings.ChinaTaiwan, "Asia/Taipei", 8)},
            {"Asia/Tokyo", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.JapanStandard, AppStrings.JapanStandard, "Asia/Tokyo", 9)},
            {"Australia/Tasmania", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.AustraliaEastern, AppStrings.AustraliaEastern, "Australia/Tasmania", 10)},
            {"Pacific/Bougainville", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.SolomonStandard, AppStrings.SolomonStandard, "Pacific/Bougainville", 11)},
            {"Pacific/Auckland", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.NewZealandStandard, AppStrings.NewZealandStandard, "Pacific/Auckland", 12)},
            {"Pacific/Midway", new AvailableTimeZone(Wolf.Core.Services.TimeZone.TimeZoneTypes.MidwayIsland, AppStrings.MidwayIsland, "Pacific/Midway", -11)}
        });

        public TimeZoneService(IDeviceInformation deviceInformation)
        {
            this.deviceInformation = deviceInformation;
        }

        public async Task<bool> SetTimeZoneAsync(AvailableTimeZone timeZone)
        {
            // Resolved per call rather than in the constructor, so a later registration is picked
            // up.
            Mvx.TryResolve(out ISetTimeZone setTimeZone);
            if (setTimeZone == null)
            {
                // Non-built-in devices get NotImplementedException. Built-in devices with no
                // implementation get InvalidOperationException.
                if (!deviceInformation.IsBuiltIn)
                {
                    throw new NotImplementedException("This method isn't implemented for BLE");
                }

                throw new InvalidOperationException("Mvx Could Not Resolve SetTimeZone, If platform is iOS this method should never be called.");
            }

            var success = false;
            try
            {
                // ConfigureAwait(false) lets the logging and return run off the caller's context.
                success = await setTimeZone.SetTimeZoneAsync(timeZone).ConfigureAwait(false);
                Log.Trace("Settings", $"{(success ? "Was able to set timezone to " : "Failed to set timezone to ")} {timeZone.AndroidName}");
            }
            catch (Exception e)
            {
                Log.Error("Settings", $"Failed to set timezone to {timeZone.AndroidName}", e);
                // Exceptions are logged and rethrown. A false result is logged and returned
                // without throwing.
                throw;
            }

            return success;
        }

        public AvailableTimeZone GetTimeZoneFromType(TimeZoneTypes type)
        {
            // Linear scan over the values returning the first match. An unknown type yields the
            // default pair, whose Value is null.
            return _timeZones.FirstOrDefault(x => x.Value.TimeZoneType == type).Value;
        }

        public AvailableTimeZone GetTimeZoneFromString(string timeZoneName)
        {
            // Exact key match: "US/Pacific" is found, but "us/pacific" returns null. A null name
            // throws from TryGetValue.
            if (!_timeZones.TryGetValue(timeZoneName, out var matchingTimeZone))
            {
                return null;
            }

            return matchingTimeZone;
        }

        public string GetCurrentTimeZone()
        {
            // Returns the Text of the first entry flagged as current. If no entry is flagged, it
            // uses the local zone's display name with each underscore replaced by a space, so the
            // result is display text, not a key.
            var tz = _timeZones.FirstOrDefault(x => x.Value.IsCurrentTimeZone).Value?.Text ?? TimeZoneInfo.Local.DisplayName.Replace('_', ' ');
            Log.Trace("Settings", $"The current timezone was {tz}");
            return tz;
        }

        public List<AvailableTimeZone> GetFenrevioTimeZones()
        {
            // Builds a new list on each call in dictionary enumeration order, so callers may
            // modify it freely.
            return _timeZones.Select(x => x.Value).ToList();
        }
    }
}
