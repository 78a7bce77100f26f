/*
 * Builds the rows of the machine-info page from the console held in the local settings, each row
 * pairing a title with a text value or the shared not-available string. The constructor fills the
 * rows synchronously from the console's fixed info and its latest basic info, turning speeds, time
 * and distance into display text. Init then adds the values that need awaiting: the console's
 * stored GUID, the MAC address after a version query, and the current error when the console
 * reports its error state. Start shows the USB error when there is no console info at all.
 */
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Pelrenia.Core;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Pelrenia.Core.Console;

namespace Wolf.Core.ViewModels.Settings.EquipmentInfo
{
    public class MachineInfoViewModel : BaseViewModel
    {
        // Machine Type
        public EquipmentInfoModel MachineType
        {
            get;
            set;
        }

        // Machine Part No
        public EquipmentInfoModel PartNo
        {
            get;
            set;
        }

        // Version
        public EquipmentInfoModel Version
        {
            get;
            set;
        }

        // Serial Number
        public EquipmentInfoModel BrainboardSerialNumber
        {
            get;
            set;
        }

        // Max Volume
        public EquipmentInfoModel MaxVolume
        {
            get;
            set;
        }

        // Max Resistence
        public EquipmentInfoModel MaxResistance
        {
            get;
            set;
        }

        // Max Stride Length
        public EquipmentInfoModel MaxStrideLength
        {
            get;
            set;
        }

        // Max Incline
        public EquipmentInfoModel MaxIncline
        {
            get;
            set;
        }

        // Min Incline
        public EquipmentInfoModel MinIncline
        {
            get;
            set;
        }

        // Max MPH
        public EquipmentInfoModel MaxMph
        {
            get;
            set;
        }

        // Max KPH
        public EquipmentInfoModel MaxKph
        {
            get;
            set;
        }

        // Total Miles Logged
        public EquipmentInfoModel TotalMiles
        {
            get;
            set;
        }

        // Total Time Logged
        public EquipmentInfoModel TotalTime
        {
            get;
            set;
        }

        // The section headings and the rows' titles
        public string AboutSectionTitle => AppStrings.settings_about_label;
        public string MaxPerformanceTitle => AppStrings.settings_max_performance_label;
        public string TotalActivityTitle => AppStrings.settings_total_activity_label;
        public string TotalTimeTitle => AppStrings.settings_total_time;
        public string OdometerTitle => AppStrings.settings_odometer;
        public string ErrorSectionTitle => AppStrings.settings_errors_label;
        public string CurrentErrorTitle => AppStrings.settings_current_error;

        // Built-in consoles: the device the app runs on (shown only there)
        public EquipmentInfoModel BuiltInType { get; set; }

        // The console the tablet is attached to
        public EquipmentInfoModel AttachedMachineType { get; set; }
        public EquipmentInfoModel AttachedPartNo { get; set; }

        // Built-in consoles: the console's own id and network address
        public readonly INC<string> ConsoleGuid = new NC<string>();
        public readonly INC<string> MacAddress = new NC<string>();

        // The console's totals as its board counts them
        public readonly INC<string> TotalTimeValue = new NC<string>();
        public readonly INC<string> OdometerDistance = new NC<string>();
        public EquipmentInfoModel NumberOfWorkouts { get; set; }

        // The console's error, while it is in its error state
        public readonly INC<string> CurrentErrorValue = new NC<string>();

        /// <summary>
        /// Null when the settings, the console or its info is missing, and most rows then fall back
        /// to the not-available string.
        /// </summary>
        private IConsoleInfo ConsoleInfo
        {
            get
            {
                return localSettings?.Console?.ConsoleInfo;
            }
        }

        public MachineInfoViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            var console = ConsoleInfo;
            var notAvailable = AppStrings.not_available;
            double? maxKph = console?.MaxKph;
            // Gear takes precedence over resistance: a console that can set gears shows MaxGear,
            // else one that can set resistance shows MaxResistanceLevel, else null, which is shown
            // as not available.
            double? maxRes = console?.CanSetGear == true ? (double?)console?.MaxGear :
                             (console?.CanSetResistance == true ? (double?)console?.MaxResistanceLevel : null);
            string firmware = console?.FirmwareVersion ?? notAvailable;
            // The console layer gives the serial already as text (022's ConsoleInfo turns the board's hex into it).
            string serialNo = console?.BrainboardSerialNumber ?? notAvailable;
            string minIncline = "";
            string maxIncline ="";
            
            // Incline limits are shown only when the console can set incline; otherwise both rows
            // read not available.
            if (console?.CanSetIncline == true)
            {
                maxIncline = console?.MaxIncline.ToString();
                minIncline = console?.MinIncline.ToString();
            }
            else 
            {
                maxIncline = notAvailable;
                minIncline = notAvailable;
            }

            // With a null console the whole ?. chain is null, so ToLegalString is never reached
            // and the row reads not available.
            MachineType = new EquipmentInfoModel(AppStrings.settings_machine_type, console?.MachineType.ToLegalString() ?? notAvailable);
            // A spoofed software number set in the local settings is shown instead of the
            // console's own part number.
            PartNo = new EquipmentInfoModel(AppStrings.settings_part_number, localSettings.SpoofedSoftwareNumber?.ToString() ?? console?.PartNumber.ToString() ?? notAvailable);
            Version = new EquipmentInfoModel(AppStrings.settings_version, firmware);
            BrainboardSerialNumber = new EquipmentInfoModel(AppStrings.brainboard_serial_number, serialNo);
            // These rows are filled with not available; the live totals go to TotalTimeValue and
            // OdometerDistance instead.
            MaxVolume = new EquipmentInfoModel(AppStrings.settings_max_volume, notAvailable);
            MaxResistance = new EquipmentInfoModel(AppStrings.settings_max_resistance, maxRes?.ToString() ?? notAvailable);
            MaxStrideLength = new EquipmentInfoModel(AppStrings.settings_max_stride, notAvailable);
            MaxIncline = new EquipmentInfoModel(AppStrings.settings_max_incline, maxIncline);
            MinIncline = new EquipmentInfoModel(AppStrings.settings_min_incline, minIncline);
            // MPH is derived from the kph maximum through UnitUtil, so both rows show not
            // available together when the console gives no MaxKph.
            MaxMph = new EquipmentInfoModel(AppStrings.settings_max_mph, maxKph.HasValue ? UnitUtil.EnsureMph(SpeedUnit.Kph, maxKph.Value, 1).ToString() : notAvailable);
            MaxKph = new EquipmentInfoModel(AppStrings.settings_max_kph, maxKph.HasValue ? maxKph.ToString() : notAvailable);
            TotalMiles = new EquipmentInfoModel(AppStrings.settings_total_miles, notAvailable);
            TotalTime = new EquipmentInfoModel(AppStrings.settings_total_time, notAvailable);

            // deviceInfo and currentConsoleService are reached null-conditionally, so a missing
            // service leaves these rows not available instead of throwing.
            BuiltInType = new EquipmentInfoModel(AppStrings.settings_secret_settings_builtin, deviceInfo?.BuiltInType.ToFriendlyString() ?? notAvailable);
            var attached = currentConsoleService?.PhysicalConsole?.ConsoleInfo;
            AttachedMachineType = new EquipmentInfoModel(AppStrings.settings_attached_machine_type, attached?.MachineType.ToLegalString() ?? notAvailable);
            AttachedPartNo = new EquipmentInfoModel(AppStrings.settings_attached_part_number, attached?.PartNumber.ToString() ?? notAvailable);

            // The explicit cast needs the console, when present, to implement IFitnessConsole; a
            // null console leaves basicInfo null and every total not available.
            var basicInfo = ((IFitnessConsole)localSettings?.Console)?.LatestBasicInfo;
            // Yields null when there is no basic info or it lacks the value, which lets ?? fall
            // through to the next source.
            double? Total(FitnessValue value) => basicInfo != null && basicInfo.HasValue(value) ? System.Convert.ToDouble(basicInfo.GetValue(value)) : (double?)null;
            // The in-use time is preferred over the plain total time.
            var seconds = Total(FitnessValue.TotalInUseTimeSeconds) ?? Total(FitnessValue.TotalTime);
            // For example, 7530 seconds: 7530 / 3600 floors to 2 hours, and 7530 % 3600 = 330
            // seconds floors to 5 minutes, shown as "2 h 5 min".
            TotalTimeValue.Value = seconds.HasValue ? $"{System.Math.Floor(seconds.Value / 3600):0} h {System.Math.Floor(seconds.Value % 3600 / 60):0} min" : notAvailable;
            // The board counts distance in kilometres; shown in the user's units.
            var kilometres = Total(FitnessValue.TotalMachineDistance) ?? Total(FitnessValue.MotorTotalDistance);
            // For example, 10 km reads "10 km" in metric; otherwise 10 × 0.621371 = 6.21371, shown
            // with one optional decimal as "6.2 mi".
            OdometerDistance.Value = kilometres.HasValue
                ? (localSettings.IsMetric ? $"{kilometres.Value:0.#} km" : $"{kilometres.Value * 0.621371:0.#} mi")
                : notAvailable;
            NumberOfWorkouts = new EquipmentInfoModel(AppStrings.settings_number_of_workouts, notAvailable);
            // Starts as no error; Init replaces it only when the console is in its error state.
            CurrentErrorValue.Value = AppStrings.settings_no_error;
        }

        public async System.Threading.Tasks.Task Init()
        {
            // The GUID is loaded only when the service is registered and reports a stored GUID;
            // otherwise ConsoleGuid stays null.
            if (Mvx.TryResolve(out Shire.Core.ConsoleGuid.IConsoleGuid consoleGuid) && await consoleGuid.DoesGuidExist())
                ConsoleGuid.Value = (await consoleGuid.LoadGuid()).ToString();
            if (Mvx.TryResolve(out Shire.Core.Eru.IIpcVersionInfo versionInfo))
            {
                // MacAddress is read only after GetVersions has completed.
                await versionInfo.GetVersions();
                MacAddress.Value = versionInfo.MacAddress;
            }
            var console = localSettings?.Console;
            // A null console makes the ?. chain compare unequal to Error, so console is non-null
            // inside this branch.
            if (console?.LatestBasicInfo?.CurrentState == ConsoleState.Error)
            {
                var error = await console.GetConsoleErrorAsync();
                // A null error falls back to the generic fatal-error title.
                CurrentErrorValue.Value = error?.ToString() ?? AppStrings.machine_fatal_error_title;
            }
        }

        public override async System.Threading.Tasks.Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();
        }

        public override void Start()
        {
            base.Start();

            // Checked on each start, so with no console info the USB error shows over a page whose
            // rows read not available.
            if (ConsoleInfo == null)
            {
                ShowUSBError();
            }
        }
    }
}
