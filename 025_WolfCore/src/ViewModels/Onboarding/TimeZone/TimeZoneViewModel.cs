/*
 * Runs the onboarding time zone picker over a fixed table of 22 zones in SystemTimeZones, keyed by
 * tz name. Init builds the list and picks the current zone text: the device zone if one was set
 * before, otherwise Eastern. It then marks the matching entry Selected. The list holds the same
 * objects as the static table, so Selected flags are shared by every view model instance. Tapping
 * a row asks the time zone service to switch zones, then leaves only that row selected and records
 * TimeZoneHasBeenSet.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Shire.Core.TimeZone;
using Wolf.Core.Services;
using Wolf.Core.Resources;
using fenreVio.Collections;
using fenreVio.Logger;
using MvvmCross.FieldBinding;
using MvvmCross;
using PropertyChanged;

namespace Wolf.Core.ViewModels.Onboarding.TimeZone
{
    public class TimeZoneViewModel : BaseViewModel
    {
        private List<AvailableTimeZone> _fenrevioTimeZones;

        public ICommand SetTimeZone { get { return new MvxCommand<AvailableTimeZone>(DoSetTimeZone); } }


        public List<AvailableTimeZone> FenrevioTimeZones
        {
            get { return _fenrevioTimeZones; }
            set
            {
                _fenrevioTimeZones = value;
                RaisePropertyChanged(() => FenrevioTimeZones);
            }
        }

        private readonly ITimeZoneService timeZoneService;
        /// <summary>
        /// Holds the display text of the current zone (an AppStrings value), not its tz name. Init
        /// matches entries by this text.
        /// </summary>
        public readonly INC<string> CurrentTimeZone = new NC<string>();
        public readonly INC<AvailableTimeZone>CurrentTimeZone2 = new NC<AvailableTimeZone>();

        public TimeZoneViewModel(ILocalSettings localSettings, ITimeZoneService timeZoneService)
            : base(localSettings)
        {
            this.timeZoneService = timeZoneService;
        }

        /// <summary>
        /// Must run before the list is shown. FenrevioTimeZones is null until it does.
        /// </summary>
        public void Init()
        {
            FenrevioTimeZones = SystemTimeZones.GenerateFenrevioTimeZoneList();

            if (localSettings.TimeZoneHasBeenSet)
            {
                // This can be null when no entry matches the device. In that case toSelect is null
                // and no row ends up selected.
                CurrentTimeZone.Value = SystemTimeZones.GetCurrentTimezone();
                Log.Trace("Settings", $"current timezone is => `{CurrentTimeZone.Value}`");
            }
            else
            {
                // Clears the Eastern flag that GenerateFenrevioTimeZoneList set, before the single
                // selection is reapplied below.
                FenrevioTimeZones.DoForEach(x => x.Selected = false);

                // Eastern is in the table, so FirstOrDefault finds it here and Text can be read.
                CurrentTimeZone.Value = SystemTimeZones.TimeZones.Values
                                            .Where(x => x.TzType == TimeZoneTypes.EasternStandard)
                                            .FirstOrDefault()
                                            .Text;
            }

            // Finds the entry by display text. Texts come from AppStrings, so two zones sharing a
            // text would resolve to the first one enumerated.
            var toSelect = SystemTimeZones.TimeZones.Values.FirstOrDefault(x => x.Text == CurrentTimeZone.Value);

            // Uses the overridden Equals, which compares TzType and UTCOffset. Each type appears
            // once in the table, so at most one row is selected.
            FenrevioTimeZones.DoForEach(x => x.Selected = x.Equals(toSelect));
        }

        /// <summary>
        /// Sends the tz name and the whole-hour offset, for example ("US/Central", -6). If
        /// SetTimeZone throws, the selection and TimeZoneHasBeenSet stay unchanged and the error is
        /// logged.
        /// </summary>
        private void DoSetTimeZone(AvailableTimeZone timeZone)
        {
            // The list itself stays the same; each row hears its own zone's Selected change.
            RaisePropertyChanged(() => FenrevioTimeZones);
            try
            {
                timeZoneService.SetTimeZone(timeZone.AndroidName, timeZone.UTCOffset);
                FenrevioTimeZones.ForEach(x =>
                {
                    // Compares by tz name, so exactly the tapped zone ends up true.
                    x.Selected = x.AndroidName == timeZone.AndroidName;
                    localSettings.TimeZoneHasBeenSet = true;
                    Log.Trace("Settings", $"setting {x.AndroidName} to {x.Selected}");
                });
            }
            catch (Exception e)
            {
                Log.Error("Settings", $"Couldn't set timezone => `{timeZone.AndroidName}`", e);
            }
        }
    }

    /// <summary>
    /// One entry in the fixed zone list. UTCOffset is whole hours, for example -5 for US/Eastern.
    /// Its row's check icon follows Selected (a change is raised).
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class AvailableTimeZone
    {
        public AvailableTimeZone(TimeZoneTypes tZType, string text, string androidName, int offset)
        {
            TzType = tZType;
            Text = text;
            AndroidName = androidName;
            UTCOffset = offset;
        }

        public TimeZoneTypes TzType { get; private set; }
        public string Text { get; private set; }
        public int UTCOffset { get; private set; }
        public bool Selected { get; set; }
        public string AndroidName { get; private set; }
        /// <summary>
        /// Compares the device's display name ordinally with the tz name. It is true only when they
        /// are exactly the same string, for example "US/Eastern".
        /// </summary>
        public bool IsCurrentTimeZone { get { return TimeZoneInfo.Local.DisplayName.Equals(AndroidName, StringComparison.Ordinal); } }

        /// <summary>
        /// Returns false for null. Only TzType and UTCOffset are compared, so Text, AndroidName and
        /// Selected play no part.
        /// </summary>
        public override bool Equals(object obj)
        {
            var tz = (AvailableTimeZone)obj;

            if (tz == null || GetType() != obj.GetType())
            {
                return false;
            }

            return TzType.Equals(tz.TzType) && UTCOffset.Equals(tz.UTCOffset);
        }
    }

    public class SystemTimeZones
    {
        /// <summary>
        /// Assigned once in the static constructor and read-only after that. The keys equal each
        /// entry's AndroidName.
        /// </summary>
        public static ReadOnlyDictionary<string,AvailableTimeZone> TimeZones;

        static SystemTimeZones()
        {
            // Offsets are whole hours. Africa/Lubumbashi and Europe/Helsinki are both +2 but have
            // different types, so Equals tells them apart.
            var tzDict = new Dictionary<string, AvailableTimeZone>
                         {
                             {"US/Hawaii", new AvailableTimeZone(TimeZoneTypes.HawaiiStandard, AppStrings.HawaiiStandard, "US/Hawaii", -10)},
                             {"US/Alaska", new AvailableTimeZone(TimeZoneTypes.AlaskaStandard, AppStrings.AlaskaStandard, "US/Alaska", -9)},
                             {"US/Pacific", new AvailableTimeZone(TimeZoneTypes.PacificStandard, AppStrings.PacificStandard, "US/Pacific", -8)},
                             {"US/Mountain", new AvailableTimeZone(TimeZoneTypes.MountainStandard, AppStrings.MountainStandard, "US/Mountain", -7)},
                             {"US/Central", new AvailableTimeZone(TimeZoneTypes.CentralStandard, AppStrings.CentralStandard, "US/Central", -6)},
                             {"US/Eastern", new AvailableTimeZone(TimeZoneTypes.EasternStandard, AppStrings.EasternStandard, "US/Eastern", -5)},
                             {"America/Puerto_Rico", new AvailableTimeZone(TimeZoneTypes.PuertoRico, AppStrings.PuertoRico, "America/Puerto_Rico", -4)},
                             {"Brazil/East", new AvailableTimeZone(TimeZoneTypes.BrazilEastern, AppStrings.BrazilEastern, "Brazil/East", -3)},
                             {"Africa/Lubumbashi", new AvailableTimeZone(TimeZoneTypes.CentralAfrican, AppStrings.CentralAfrican, "Africa/Lubumbashi", 2)},
                             {"Greenwich", new AvailableTimeZone(TimeZoneTypes.GreenwichMean, AppStrings.GreenwichMean, "Greenwich", 0)},
                             {"Europe/Paris", new AvailableTimeZone(TimeZoneTypes.EuropeanCentral, AppStrings.EuropeanCentral, "Europe/Paris", 1)},
                             {"Europe/Helsinki", new AvailableTimeZone(TimeZoneTypes.EasternEuropean, AppStrings.EasternEuropean, "Europe/Helsinki", 2)},
                             {"Asia/Yerevan", new AvailableTimeZone(TimeZoneTypes.NearEast, AppStrings.NearEast, "Asia/Yerevan", 3)},
                             {"Asia/Karachi", new AvailableTimeZone(TimeZoneTypes.PakistanLahore, AppStrings.PakistanLahore, "Asia/Karachi", 5)},
                             {"Asia/Omsk", new AvailableTimeZone(TimeZoneTypes.BangladeshStandard, AppStrings.BangladeshStandard, "Asia/Omsk", 6)},
                             {"Asia/Hanoi", new AvailableTimeZone(TimeZoneTypes.VietnamStandard, AppStrings.VietnamStandard, "Asia/Hanoi", 7)},
                             {"Asia/Taipei", new AvailableTimeZone(TimeZoneTypes.ChinaTaiwan, AppStrings.ChinaTaiwan, "Asia/Taipei", 8)},
                             {"Asia/Tokyo", new AvailableTimeZone(TimeZoneTypes.JapanStandard, AppStrings.JapanStandard, "Asia/Tokyo", 9)},
                             {"Australia/Tasmania", new AvailableTimeZone(TimeZoneTypes.AustraliaEastern, AppStrings.AustraliaEastern, "Australia/Tasmania", 10)},
                             {"Pacific/Bougainville", new AvailableTimeZone(TimeZoneTypes.SolomonStandard, AppStrings.SolomonStandard, "Pacific/Bougainville", 11)},
                             {"Pacific/Auckland", new AvailableTimeZone(TimeZoneTypes.NewZealandStandard, AppStrings.NewZealandStandard, "Pacific/Auckland", 12)},
                             {"Pacific/Midway", new AvailableTimeZone(TimeZoneTypes.MidwayIsland, AppStrings.MidwayIsland, "Pacific/Midway", -11)},
                         };
            TimeZones = new ReadOnlyDictionary<string, AvailableTimeZone>(tzDict);
        }

        /// <summary>
        /// For a type missing from the table, FirstOrDefault gives the default pair, whose Value is
        /// null.
        /// </summary>
        public static AvailableTimeZone GetTZFromType(TimeZoneTypes type)
        {
            return TimeZones.Where(x => x.Value.TzType == type).FirstOrDefault().Value;
        }

        public static string GetCurrentTimezone()
        {
            // The ?. operator makes the result null when no entry is the device's current zone.
            var result = TimeZones.Where(x => x.Value.IsCurrentTimeZone).FirstOrDefault().Value?.Text;
            Log.Trace("Settings", $"The current time was {result}");
            return result;
        }

        /// <summary>
        /// Also sets Selected on the shared Eastern object on each call. Flags set on other entries
        /// by earlier selections stay as they were.
        /// </summary>
        public static List<AvailableTimeZone> GenerateFenrevioTimeZoneList()
        {
            return TimeZones.Select(x =>
            {
                if (x.Value.TzType == TimeZoneTypes.EasternStandard)
                    x.Value.Selected = true;
                return x.Value;
            }).ToList();
        }
    }
}
