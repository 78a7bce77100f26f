using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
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

        /// <summary>
        /// Null when there is no console. Start shows a USB error in that case.
        /// </summary>
        private IConsoleInfo ConsoleInfo
        {
            get
            {
                return localSettings?.Console?.ConsoleInfo;
            }
        }

        /// <summary>
        /// All values are fixed once at construction, and every missing value shows the
        /// not-available string. Volume, stride, total miles and total time always show not
        /// available.
        /// </summary>
        public MachineInfoViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            var console = ConsoleInfo;
            var notAvailable = AppStrings.not_available;
            double? maxKph = console?.MaxKph;
            // Gear takes priority over resistance. If the console supports neither, the value is
            // null and shows as not available.
            double? maxRes = console?.CanSetGear == true ? (double?)console?.MaxGear :
                             (console?.CanSetResistance == true ? (double?)console?.MaxResistanceLevel : null);
            string firmware = console?.FirmwareVersion ?? notAvailable;
            string serialNo = console?.ConvertBrainboardSerialNumberFromHex() ?? notAvailable;
            string minIncline = "";
            string maxIncline ="";
            
            // Incline limits are shown only for consoles that can set incline.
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

            MachineType = new EquipmentInfoModel(AppStrings.settings_machine_type, console?.MachineType.ToLegalString() ?? notAvailable);
            // A spoofed software number, when present, replaces the console's part number.
            PartNo = new EquipmentInfoModel(AppStrings.settings_part_number, localSettings.SpoofedSoftwareNumber?.ToString() ?? console?.PartNumber.ToString() ?? notAvailable);
            Version = new EquipmentInfoModel(AppStrings.settings_version, firmware);
            BrainboardSerialNumber = new EquipmentInfoModel(AppStrings.brainboard_serial_number, serialNo);
            MaxVolume = new EquipmentInfoModel(AppStrings.settings_max_volume, notAvailable);
            MaxResistance = new EquipmentInfoModel(AppStrings.settings_max_resistance, maxRes?.ToString() ?? notAvailable);
            MaxStrideLength = new EquipmentInfoModel(AppStrings.settings_max_stride, notAvailable);
            MaxIncline = new EquipmentInfoModel(AppStrings.settings_max_incline, maxIncline);
            MinIncline = new EquipmentInfoModel(AppStrings.settings_min_incline, minIncline);
            // The Mph entry is derived from MaxKph through UnitUtil.EnsureMph.
            MaxMph = new EquipmentInfoModel(AppStrings.settings_max_mph, maxKph.HasValue ? UnitUtil.EnsureMph(SpeedUnit.MilesPerHour, maxKph.Value).ToString() : notAvailable);
            MaxKph = new EquipmentInfoModel(AppStrings.settings_max_kph, maxKph.HasValue ? maxKph.ToString() : notAvailable);
            TotalMiles = new EquipmentInfoModel(AppStrings.settings_total_miles, notAvailable);
            TotalTime = new EquipmentInfoModel(AppStrings.settings_total_time, notAvailable);
        }

        public override async System.Threading.Tasks.Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();
        }

        public override void Start()
        {
            base.Start();

            if (ConsoleInfo == null)
            {
                ShowUSBError();
            }
        }
    }
}
