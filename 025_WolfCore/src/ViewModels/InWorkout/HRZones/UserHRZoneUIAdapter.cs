/*
 * Wraps one user heart-rate zone for display, deriving its title, localized name, bpm and
 * percentage range strings and color from the zone's number and bounds. Zone numbers outside 1–5
 * get the error string as their name and the zone 1 color.
 */
using fenreVio.Api.DataObjects;
using Splat;
using Wolf.Core.Controls;
using Wolf.Core.Resources;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public class UserHRZoneUIAdapter
    {
        public UserHRZoneUIAdapter(UserHeartRateZone zone)
        {
            Zone = zone;
        }

        public readonly UserHeartRateZone Zone;

        /// <summary>
        /// The zone number fills the placeholder of the zone_num resource, with a colon appended
        /// after the formatted text.
        /// </summary>
        public string Title => string.Format(AppStrings.zone_num + ":", Zone.ZoneNumber);

        public string Name
        {
            get
            {
                switch (Zone.ZoneNumber)
                {
                    case 1: return AppStrings.hr_zone_1_title;
                    case 2: return AppStrings.hr_zone_2_title;
                    case 3: return AppStrings.hr_zone_3_title;
                    case 4: return AppStrings.hr_zone_4_title;
                    case 5: return AppStrings.hr_zone_5_title;
                    default: return AppStrings.error;
                }
            }
        }

        /// <summary>
        /// MinBpm and MaxBpm are passed as the first and second format arguments of the localized
        /// range resource.
        /// </summary>
        public string BpmRangeString => string.Format(AppStrings.hr_zone_bpm_range, Zone.MinBpm, Zone.MaxBpm);

        /// <summary>
        /// A zone from 60 to 70 percent gives "(60%-70%)".
        /// </summary>
        public string PercentageRangeString => $"({Zone.MinPercentage}%-{Zone.MaxPercentage}%)";

        public SplatColor Color
        {
            get
            {
                switch (Zone.ZoneNumber)
                {
                    case 1:
                        return Colors.HRZone1Opaque;
                    case 2:
                        return Colors.HRZone2Opaque;
                    case 3:
                        return Colors.HRZone3Opaque;
                    case 4:
                        return Colors.HRZone4Opaque;
                    case 5:
                        return Colors.HRZone5Opaque;
                    default:
                        return Colors.HRZone1Opaque;

                }
            }
        }
    }
}
